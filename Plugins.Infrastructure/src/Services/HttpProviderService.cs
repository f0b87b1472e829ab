/*
 * Sends GET, POST and DELETE requests, each on a new HttpClient that is disposed once the response
 * arrives. Before each send, PrepareHeaders reads the shared authentication data as it is at that
 * moment, so a token set after construction is still used. The response is returned undisposed,
 * and the caller owns it.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Plugins.Common;
using Plugins.Common.Interfaces.Services;

namespace Plugins.Infrastructure.Services
{
    /// <inheritdoc />
    public class HttpProviderService : IHttpProviderService
    {
        private IAuthenticationService AuthenticationService { get; }

        /// <summary>
        /// Creates an instance of <see cref="HttpProviderService"/>.
        /// </summary>
        /// <param name="authenticationService"></param>
        public HttpProviderService(IAuthenticationService authenticationService)
        {
            AuthenticationService = authenticationService;
        }

        /// <inheritdoc />
        public async Task<HttpResponseMessage> GetAsync(string url)
        {
            using (var httpClient = new HttpClient())
            {
                PrepareHeaders(httpClient);

                // The await sits inside the using, so the client lives until the response has been
                // read into memory; the returned message stays usable after the client is
                // disposed.
                return await httpClient.GetAsync(url);
            }
        }

        /// <inheritdoc />
        public async Task<HttpResponseMessage> PostAsync(string url, string content = null)
        {
            // Headers are prepared on a fresh client per call, so the post carries the bearer token
            // and the local development user headers like the other requests.
            using (var httpClient = new HttpClient())
            using (var stringContent = new StringContent(content ?? string.Empty, Encoding.UTF8))
            {
                PrepareHeaders(httpClient);

                return await httpClient.PostAsync(url, stringContent);
            }
        }

        /// <inheritdoc />
        public async Task<HttpResponseMessage> DeleteAsync(string url)
        {
            using (var httpClient = new HttpClient())
            {
                PrepareHeaders(httpClient);

                return await httpClient.DeleteAsync(url);
            }
        }

        private void PrepareHeaders(HttpClient client)
        {
            // In local development the user id and name travel as the HC-UID and HC-User headers,
            // each added only when non-empty.
            if (ApplicationSettings.IsLocalDevelopment)
            {
                if (!string.IsNullOrEmpty(AuthenticationService?.Data?.UserId))
                {
                    client.DefaultRequestHeaders.Add("HC-UID", AuthenticationService.Data.UserId);
                }

                if (!string.IsNullOrEmpty(AuthenticationService?.Data?.Username))
                {
                    client.DefaultRequestHeaders.Add("HC-User", AuthenticationService.Data.Username);
                }
            }

            // The bearer header is added in every environment whenever a token is set; with no
            // service, no data or an empty token the request goes out without it.
            if (!string.IsNullOrEmpty(AuthenticationService?.Data?.AccessToken))
            {
                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {AuthenticationService.Data.AccessToken}");
            }
        }
    }
}
