/*
 * Holds the current login data and reports it complete only when Data exists and its access token,
 * user id and username are all non-empty.
 */
using Plugins.Common;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;

namespace Plugins.Infrastructure.Services
{
    /// <inheritdoc />
    public class AuthenticationService : IAuthenticationService
    {
        /// <inheritdoc />
        public AuthenticationData Data { get; set; }

        /// <inheritdoc />
        public bool IsAuthenticationDataSet()
        {
            return Data != null && !string.IsNullOrEmpty(Data.AccessToken) &&
                   !string.IsNullOrEmpty(Data.UserId) && !string.IsNullOrEmpty(Data.Username);
        }
    }
}
