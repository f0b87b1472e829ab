/*
 * Exchanges an access-token URL for login data and ends a session. GetAccessTokenAsync posts an
 * empty body through IHttpProviderService and parses the JSON reply. It copies access_token plus
 * subscription_info's UID and LogonID into a new AuthenticationData, which it returns without
 * storing. LogoutAsync posts to a logout URL built from ApplicationSettings.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Plugins.Common;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Plugins.Infrastructure.Services
{
    /// <inheritdoc />
    public class LoginService : ILoginService
    {
        private IHttpProviderService HttpProviderService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginService"/> class.
        /// </summary>
        /// <param name="httpProviderService"></param>
        public LoginService(IHttpProviderService httpProviderService)
        {
            HttpProviderService = httpProviderService;
        }

        /// <inheritdoc />
        public async Task<AuthenticationData> GetAccessTokenAsync(string accessTokenUrl)
        {
            using (var response = await HttpProviderService.PostAsync(accessTokenUrl)) {
                // The body is read as bytes and decoded as UTF-8 explicitly, so the charset
                // declared by the response plays no part.
                var responseBytes = await response.Content.ReadAsByteArrayAsync();
                var resulstString = System.Text.Encoding.UTF8.GetString(responseBytes);
                var result = JsonConvert.DeserializeObject<JToken>(resulstString);

                var subscriptionData = result.SelectToken("subscription_info");
                // If subscription_info is absent, SelectToken returns null and this line throws
                // NullReferenceException; an absent inner field just gives a null string.
                var userId = (string)subscriptionData.SelectToken("UID");
                var username = (string)subscriptionData.SelectToken("LogonID");
                var accessToken = (string)result.SelectToken("access_token");

                var authenticationData = new AuthenticationData
                {
                    AccessToken = accessToken,
                    UserId = userId,
                    Username = username
                };

                return authenticationData;
            }
        }

        /// <inheritdoc />
        public async Task LogoutAsync(string accessToken)
        {
            if(string.IsNullOrEmpty(accessToken))
            {
                return;
            }

            // With the invariant culture the URL reads AuthenticationUrl, then Logout, then
            // /?access_token= with the token, &client_id= with the client id and &lang=en-US, with
            // the token inserted as given.
            var url = string.Format(CultureInfo.InvariantCulture, "{0}{1}/?access_token={2}&client_id={3}&lang=en-US", ApplicationSettings.AuthenticationUrl, ApplicationSettings.Logout, accessToken, ApplicationSettings.ClientId);

            using (var response = await HttpProviderService.PostAsync(url))
            {
                // A non-success status throws HttpRequestException to the caller; the using
                // disposes the response either way.
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
