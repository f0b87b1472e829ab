using System.Net.Http;
using System.Threading.Tasks;

namespace Plugins.Common.Interfaces.Services
{
    /// <summary>
    /// Encapsulates subset of http operations (pretty much what's available in <see cref="HttpClient"/>).
    /// </summary>
    public interface IHttpProviderService
    {
        /// <summary>
        /// Does GET.
        /// </summary>
        /// <param name="url">The url to where to send the request.</param>
        Task<HttpResponseMessage> GetAsync(string url);

        /// <summary>
        /// Does a POST.
        /// </summary>
        /// <param name="url">The url to where to send the request.</param>
        /// <param name="content">Content to send along with the post request.</param>
        Task<HttpResponseMessage> PostAsync(string url, string content = null);

        /// <summary>
        /// Does a DELETE.
        /// </summary>
        /// <param name="url">The url to where to send the request.</param>
        Task<HttpResponseMessage> DeleteAsync(string url);
    }
}
