/*
 * Tests the HTTP provider's requests and the settings reader against a local listener. UseSettings
 * writes a throwaway assembly path and its .config, then points the add-in's settings at it.
 * ServeOnce answers exactly one request and returns what the server received together with the
 * call's result. The assembly attribute turns off parallel runs across the whole test assembly,
 * because tests share static state such as the settings location, the database data folder and the
 * console writer.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugins.Common;
using Plugins.Common.Models;
using Plugins.Infrastructure.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Plugins
{
    public class HttpProviderServiceTests
    {
        /// <summary>Points the add-in's settings at a config file made for the test.</summary>
        internal static void UseSettings(params (string Key, string Value)[] settings)
        {
            // An empty file whose path gets ".config" appended, the name the settings reader looks
            // for next to the assembly.
            var assembly = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(assembly, "");
            // Each pair becomes an element, for example ("K", "true") gives <add key="K"
            // value="true"/>.
            var entries = string.Concat(Array.ConvertAll(settings, s => $"<add key=\"{s.Key}\" value=\"{s.Value}\"/>"));
            // With no pairs, the appSettings section is empty, which the missing-key test relies
            // on.
            File.WriteAllText(assembly + ".config", $"<?xml version=\"1.0\"?><configuration><appSettings>{entries}</appSettings></configuration>");
            ApplicationSettings.PluginAssemblyLocation = assembly;
        }

        /// <summary>Answers one request on a loopback port and hands back what it received.</summary>
        internal static async Task<(HttpListenerRequest Request, string Body, T Result)> ServeOnce<T>(Func<string, Task<T>> call, int status = 200, string reply = "ok")
        {
            // Port 0 lets the system pick a free port, and the probe is stopped so that the
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = $"http://127.0.0.1:{port}/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // The wait for a request starts before the call is made, and the call is awaited
                // only after the reply is written, since the call cannot finish until then.
                var contextTask = listener.GetContextAsync();
                var callTask = call(prefix + "api/item");
                var context = await contextTask;
                string body;
                // The body is read before the response is sent.
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                context.Response.StatusCode = status;
                // Disposing the writer closes the output stream, which sends the reply.
                using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(reply);
                return (context.Request, body, await callTask);
            }
        }

        /// <summary>
        /// The token and user ids set here are the values the tests expect in the request headers.
        /// </summary>
        private static HttpProviderService Provider() => new HttpProviderService(new AuthenticationService
        {
            Data = new AuthenticationData { AccessToken = "token-1", UserId = "u-7", Username = "ann" }
        });

        [Fact]
        public async Task GetAsync_SendsTheBearerToken()
        {
            // With local development off, only the bearer token is sent and the user headers are
            // absent.
            UseSettings(("Elteza.Plugins.General.IsLocalDevelopment", "false"));

            var (request, _, response) = await ServeOnce(url => Provider().GetAsync(url), reply: "listed");

            Assert.Equal("GET", request.HttpMethod);
            Assert.Equal("Bearer token-1", request.Headers["Authorization"]);
            Assert.Null(request.Headers["HC-UID"]);
            Assert.Equal("listed", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task DeleteAsync_InLocalDevelopment_AlsoSendsTheUser()
        {
            UseSettings(("Elteza.Plugins.General.IsLocalDevelopment", "true"));

            // A 401 comes back as a response with that status, not as an exception.
            var (request, _, response) = await ServeOnce(url => Provider().DeleteAsync(url), status: 401);

            Assert.Equal("DELETE", request.HttpMethod);
            Assert.Equal("u-7", request.Headers["HC-UID"]);
            Assert.Equal("ann", request.Headers["HC-User"]);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task PostAsync_SendsTheBodyAndTheToken()
        {
            var (request, body, _) = await ServeOnce(url => Provider().PostAsync(url, "payload"));

            Assert.Equal("POST", request.HttpMethod);
            Assert.Equal("payload", body);
            Assert.Equal("Bearer token-1", request.Headers["Authorization"]);
        }

        [Fact]
        public void Settings_MissingKey_NamesIt()
        {
            UseSettings();

            // Reading a setting whose key is absent throws, and the message names the missing key.
            var error = Assert.Throws<ArgumentException>(() => ApplicationSettings.IntegrationServiceServerUrl);
            Assert.Contains("Elteza.Plugins.Url.IntegrationServicesServer", error.Message);
        }
    }
}
