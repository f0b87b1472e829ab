/*
 * Holds cached PropertyChangedEventArgs instances, one per notified property name. They are
 * created once when the type initializes and are shared by every caller that raises
 * PropertyChanged, so no new args object is allocated per notification. Each string must match its
 * property name exactly, because binding listeners compare it.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

#pragma warning disable CA1034 // Nested types should not be visible
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
#pragma warning disable CA1724 // Type names should not match namespaces
internal static class PropertyChangedArgs {
#pragma warning restore CA1724 // Type names should not match namespaces

	internal static readonly PropertyChangedEventArgs AuthenticationUrl =
		new PropertyChangedEventArgs("AuthenticationUrl");

	internal static readonly PropertyChangedEventArgs Authorize =
		new PropertyChangedEventArgs("Authorize");

	internal static readonly PropertyChangedEventArgs ClientId =
		new PropertyChangedEventArgs("ClientId");

	internal static readonly PropertyChangedEventArgs ErrorOccurred =
		new PropertyChangedEventArgs("ErrorOccurred");

	/// <summary>
	/// Inside this class the name LoginState means this field and hides the enum of the same name,
	/// so the enum must be qualified here.
	/// </summary>
	internal static readonly PropertyChangedEventArgs LoginState =
		new PropertyChangedEventArgs("LoginState");

	internal static readonly PropertyChangedEventArgs Logout =
		new PropertyChangedEventArgs("Logout");

	internal static readonly PropertyChangedEventArgs RedirectUrl =
		new PropertyChangedEventArgs("RedirectUrl");

	internal static readonly PropertyChangedEventArgs State =
		new PropertyChangedEventArgs("State");

	internal static readonly PropertyChangedEventArgs TokenBaseUrl =
		new PropertyChangedEventArgs("TokenBaseUrl");
}
#pragma warning restore CA1034 // Nested types should not be visible
