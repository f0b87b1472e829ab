using System;
using Plugins.Controls.Enums;

namespace Plugins.Controls.Events {
	/// <summary>
	/// Carries the login state the control changed to.
	/// </summary>
	public class LoginStateChangedEventArgs : EventArgs {
		public LoginStateChangedEventArgs(LoginState loginState) {
			LoginState = loginState;
		}

		public LoginState LoginState { get; }
	}
}
