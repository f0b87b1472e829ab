using System.Threading.Tasks;
using Plugins.Common.Models;

namespace Plugins.Common.Interfaces.Services
{
	/// <summary>
	/// Provides type contracts for a login service.
	/// </summary>
	public interface ILoginService
	{
		/// <summary>
		/// Gets the access token associated with authenticated users.
		/// </summary>
		/// <param name="accessTokenUrl">The access token URL.</param>
		/// <returns>An instance of type <see cref="AuthenticationData"/>.</returns>
		Task<AuthenticationData> GetAccessTokenAsync(string accessTokenUrl);

		/// <summary>
		/// Ends the current logon session.
		/// </summary>
		/// <param name="accessToken">The access token associated with the authenticated user.</param>
		Task LogoutAsync(string accessToken);
	}
}
