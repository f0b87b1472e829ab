using Plugins.Common.Models;

namespace Plugins.Common.Interfaces.Services
{
	/// <summary>
	/// Provides type contracts for an authentication service.
	/// </summary>
	public interface IAuthenticationService
	{
		/// <summary>
		/// Gets or sets the authentication data associated with the current user.
		/// </summary>
		AuthenticationData Data { get; set; }

		/// <summary>
		/// Determines whether the current user is authenticated.
		/// </summary>
		/// <returns>True if the current user is authenticated; false otherwise.</returns>
		bool IsAuthenticationDataSet();
	}
}
