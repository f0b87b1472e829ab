using System;
using Plugins.Controls.Enums;

namespace Plugins.Controls.Events {
	/// <summary>
	/// Carries the error the login control met and its message.
	/// </summary>
	public class LoginControlErrorOccurredEventArgs : EventArgs {
		public LoginControlErrorOccurredEventArgs(LoginControlError error, string message) {
			Error = error;
			Message = message;
		}

		public LoginControlError Error { get; }

		public string Message { get; }
	}
}
