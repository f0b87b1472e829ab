/*
 * Three login stages; LoggedOut is the default value, zero.
 */
namespace Plugins.Controls.Enums {
	public enum LoginState {
		LoggedOut,
		LoggingIn,
		LoggedIn,
	}
}
