namespace Plugins.Common.Enums
{
	/// <summary>
	/// Represents the state of a connectiopn to a notification server.
	/// </summary>
	public enum NotificationConnectionState
	{
		/// <summary>
		/// Connected.
		/// </summary>
		Connected,

		/// <summary>
		/// Not conected
		/// </summary>
		Disconnected,

		/// <summary>
		/// Closed by the client.
		/// </summary>
		Closed
	}
}
