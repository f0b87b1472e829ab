namespace Plugins.Common.Models
{
	/// <summary>
	/// Encapsulated user authentication data.
	/// </summary>
	public class AuthenticationData
	{
		/// <summary>
		/// Gets or sets the access token.
		/// </summary>
		public string AccessToken { get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		public string UserId { get; set; }

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		public string Username { get; set; }
	}
}
