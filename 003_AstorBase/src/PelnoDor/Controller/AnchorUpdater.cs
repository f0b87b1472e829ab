using Plugins.Common.Interfaces.Services;

namespace PelnoDor.Controller
{
    /// <summary>
    /// Base of the technical-data download: the signed-in user and the HTTP client that sends
    /// their token.
    /// </summary>
    public abstract class AnchorUpdater
    {
        public IAuthenticationService AuthenticationService { get; set; }

        public IHttpProviderService HttpProviderService { get; set; }
    }
}
