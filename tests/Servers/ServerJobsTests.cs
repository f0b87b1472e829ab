/*
 * Runs the add-in's login, document and notification clients against a real server process.
 * ServerFixture builds the server project under stubs/Servers into a temporary folder and starts
 * it on a free loopback port. It waits until the server listens, then writes the add-in's settings
 * so every URL points at it. xUnit creates one fixture for the test class and disposes it after
 * the class's tests. Each test signs in the way the login screen does, trading an authorization
 * code for a token, and then calls the server with that token.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugins.Common;
using Plugins.Common.Enums;
using Plugins.Common.Models;
using Plugins.Infrastructure.Services;
using Serilog;
using Tests.Plugins;
using Xunit;

namespace Tests.Servers
{
    /// <summary>Builds and starts the server stand-in (stubs/Servers) on a free loopback port and
    /// points the add-in's settings at it, as the add-in's .config does.</summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process server;
        private readonly string folder;

        public ServerFixture()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output directory to the folder holding the solution file, the root
            // under which stubs/Servers is found.
            while (!File.Exists(Path.Combine(root, "ProgramSuite.slnx")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            }

            // Listening on port 0 lets the operating system pick a free port; the listener is
            // stopped at once so the server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();

            folder = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var project = Path.Combine(root, "stubs", "Servers");
            // Reading standard output to the end blocks until the build process closes it, so the
            // build has finished before its dll is started.
            Run($"build \"{project}\" -c Release -o \"{Path.Combine(folder, "bin")}\"").StandardOutput.ReadToEnd();
            server = Run($"\"{Path.Combine(folder, "bin", "Servers.dll")}\" --urls {url} --DocumentsFolder \"{Path.Combine(folder, "documents")}\"");
            string line;
            // Blocks until the server prints its listening line, or until its output ends, so no
            // test calls it before it accepts requests.
            while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on"))
            {
            }

            // The add-in's .config values, pointed at this server.
            HttpProviderServiceTests.UseSettings(
                ("Elteza.Plugins.General.IsLocalDevelopment", "false"),
                ("Elteza.Plugins.Url.IntegrationServicesServer", url),
                ("Elteza.Plugins.Url.IntegrationServicesServerWebSocket", url),
                ("Elteza.Plugins.Url.Authentication", url),
                ("Elteza.Plugins.Login.Authorize", "oauth/authorize"),
                ("Elteza.Plugins.Login.Tokens", "oauth/token"),
                ("Elteza.Plugins.Login.Logout", "oauth/logout"),
                ("Elteza.Plugins.Login.ClientId", "design-addin"),
                ("Elteza.Plugins.Login.RedirectUrl", url.TrimEnd('/')),
                ("Elteza.Plugins.Websocket.Signalr.HandshakeTimeout", "00:00:15"),
                ("Elteza.Plugins.Websocket.Signalr.ConnectionTimeout", "00:01:00"),
                ("Elteza.Plugins.Websocket.Signalr.KeepAliveInterval", "00:00:30"));
            // Captured after UseSettings so the test class constructor can put these settings
            // back.
            Settings = ApplicationSettings.PluginAssemblyLocation;
        }

        public string Settings { get; }

        public void Dispose()
        {
            // Stops the server before deleting the folder, because the running process was started
            // from the dll in that folder's bin directory.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

        private static Process Run(string arguments)
        {
            var start = new ProcessStartInfo("dotnet", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            // The test runs inside "dotnet test"; its MSBuild settings are not for this build.
            foreach (var key in start.EnvironmentVariables.Keys.Cast<string>().Where(k => k.StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                start.EnvironmentVariables.Remove(key);
            }

            return Process.Start(start);
        }
    }

    public class ServerJobsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public ServerJobsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // ApplicationSettings is static and shared, so each test class instance resets it to
            // the fixture's values before its test runs.
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
        }

        /// <summary>
        /// The server URL from the settings ends with a slash, so "api/..." is joined without
        /// adding one.
        /// </summary>
        internal static string Documents => $"{ApplicationSettings.IntegrationServiceServerUrl}api/document/Revit";

        [Fact]
        public async Task Login_TokenExchangeGivesUser_AndLogoutEndsTheToken()
        {
            var authentication = new AuthenticationService { Data = await SignIn() };

            Assert.True(authentication.IsAuthenticationDataSet());
            Assert.Equal("local-user", authentication.Data.UserId);
            var http = new HttpProviderService(authentication);
            Assert.Equal(HttpStatusCode.OK, (await http.GetAsync($"{Documents}/listDocuments/false")).StatusCode);

            // Logging out ends the token on the server while the client still holds it, which is
            // why the same list call then answers 401 instead of OK.
            await new LoginService(http).LogoutAsync(authentication.Data.AccessToken);

            Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync($"{Documents}/listDocuments/false")).StatusCode);
        }

        [Fact]
        public async Task Login_UnknownCode_FailsTheTokenRequest()
        {
            var loginService = new LoginService(new HttpProviderService(new AuthenticationService()));

            // The server knows no such code, so the token request fails; any exception type
            // passes.
            await Assert.ThrowsAnyAsync<Exception>(() => loginService.GetAccessTokenAsync(TokenUrl("unknown")));
        }

        [Fact]
        public async Task Designs_ListImportDelete_WithTheBearerToken()
        {
            var signedIn = await SignIn();
            var http = new HttpProviderService(new AuthenticationService { Data = signedIn });
            // The text holds a non-ASCII character so that the UTF-8 and base64 round trip is
            // checked end to end.
            var added = await AddDocument(signedIn, "Baseplate A", "design text \u00fc");

            var listed = JsonConvert.DeserializeObject<ObservableCollection<DocumentModel>>(await (await http.GetAsync($"{Documents}/listDocuments/false")).Content.ReadAsStringAsync());
            Assert.Contains(listed, d => d.DocumentId == added.DocumentId && d.DocumentName == "Baseplate A");

            // The document comes back as UTF-8 JSON whose Content is base64; decoding both layers
            // must give back the text that was sent.
            var imported = JsonConvert.DeserializeObject<DocumentModel>(Encoding.UTF8.GetString(await (await http.GetAsync($"{Documents}/getDocument/{added.DocumentId}")).Content.ReadAsByteArrayAsync()));
            Assert.Equal("design text \u00fc", Encoding.UTF8.GetString(Convert.FromBase64String(imported.Content)));

            await http.DeleteAsync($"{Documents}/Delete/{added.DocumentId}");
            listed = JsonConvert.DeserializeObject<ObservableCollection<DocumentModel>>(await (await http.GetAsync($"{Documents}/listDocuments/false")).Content.ReadAsStringAsync());
            Assert.DoesNotContain(listed, d => d.DocumentId == added.DocumentId);
        }

        [Fact]
        public async Task Designs_WithoutAToken_Answer401()
        {
            var http = new HttpProviderService(new AuthenticationService());

            // Without signed-in data the server refuses the call with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync($"{Documents}/listDocuments/false")).StatusCode);
        }

        [Fact]
        public async Task Notification_NewDocument_ReachesTheSubscriber()
        {
            var authentication = new AuthenticationService { Data = await SignIn() };
            var notifications = new NotificationService(authentication, new LoggerConfiguration().CreateLogger());
            // TrySetResult keeps the first notified document, and a later event does not throw.
            var received = new TaskCompletionSource<DocumentModel>();
            notifications.NewProfisEngineerFileEvent += (o, e) => received.TrySetResult(e.Document);
            // The handler is attached before the connection opens, so an event arriving right
            // after connecting is not missed.
            await notifications.InitializeConnection();

            var added = await AddDocument(authentication.Data, "Notified", "text");

            // WhenAny returns whichever task finishes first; Assert.Same fails if the 30-second
            // delay won, so reading Result below never blocks.
            Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Equal(added.DocumentId, received.Task.Result.DocumentId);
            await notifications.CloseConnection();
        }

        /// <summary>What the login screen does: the browser's sign-in gives a code, and
        /// LoginService exchanges it for the token.</summary>
        internal static async Task<AuthenticationData> SignIn()
        {
            var loginUrl = $"{ApplicationSettings.AuthenticationUrl}{ApplicationSettings.Authorize}?client_id={ApplicationSettings.ClientId}&redirect_uri={ApplicationSettings.RedirectUrl}/oauth_callback&state=AbCde";
            // Automatic redirects are off so the redirect's Location header, the callback URL
            // carrying the code, can be read instead of followed.
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var callback = (await browser.GetAsync(loginUrl)).Headers.Location;
                // Takes the first "code=" pair of the callback query; Substring(5) drops the five
                // characters of "code=".
                var code = callback.Query.TrimStart('?').Split('&').First(p => p.StartsWith("code=")).Substring(5);
                // A fresh AuthenticationService with no data is used, since no token exists yet.
                return await new LoginService(new HttpProviderService(new AuthenticationService())).GetAccessTokenAsync(TokenUrl(code));
            }
        }

        /// <summary>
        /// Builds an authorization_code grant URL whose redirect_uri matches the one given at
        /// sign-in.
        /// </summary>
        private static string TokenUrl(string code) =>
            $"{ApplicationSettings.AuthenticationUrl}{ApplicationSettings.Tokens}?grant_type=authorization_code&code={code}&client_id={ApplicationSettings.ClientId}&redirect_uri={ApplicationSettings.RedirectUrl}/oauth_callback";

        /// <summary>A design sent to the design-document server, as the design application does.</summary>
        internal static async Task<DocumentModel> AddDocument(AuthenticationData signedIn, string name, string text)
        {
            // Content is sent as base64 of the UTF-8 bytes, the form the import test decodes.
            var document = new DocumentModel { DocumentName = name, IntegrationType = DocumentIntegrationType.ProfisEngineer, Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) };
            using (var client = new HttpClient())
            {
                // The bearer header is set by hand on a plain HttpClient, so creating documents
                // does not go through HttpProviderService.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + signedIn.AccessToken);
                var response = await client.PostAsync($"{Documents}/addDocument", new StringContent(JsonConvert.SerializeObject(document), Encoding.UTF8, "application/json"));
                // The server's answer carries the DocumentId the tests look up afterwards.
                return JsonConvert.DeserializeObject<DocumentModel>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
