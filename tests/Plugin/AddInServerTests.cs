/*
 * Runs the add-in's server jobs against the fixture's server: downloading the country's data,
 * failing without a token, reconnecting design notifications after a second login, and logging out
 * on shutdown. The constructor and the Controller helper both point the settings at the fixture,
 * because building the controller and starting the add-in can change them. Until polls a
 * condition, optionally running a step before each wait, and fails the test if the condition never
 * holds.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Plugins.Common.Enums;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;
using Revit.Plugin;
using PelnoDor.Controller;
using Plugins.Common;
using Plugins.Infrastructure.Services;
using Tests.Servers;
using Xunit;

namespace Tests.Plugin
{
    /// <summary>The add-in's jobs that reach the servers, against the server stand-in.</summary>
    public class AddInServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public AddInServerTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // Each test instance starts with the settings pointing at the fixture's server.
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
        }

        /// <summary>The controller points the settings at its own .config (port 5080): back to the fixture's server.</summary>
        private TechnicalDBController Controller(AuthenticationService authentication)
        {
            var controller = new TechnicalDBController(authentication);
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
            return controller;
        }

        [Fact]
        public async Task Download_KeepsTheCountrysFamilies_AndWhatBelongsToThem()
        {
            var controller = Controller(new AuthenticationService { Data = await ServerJobsTests.SignIn() });

            // The country id is looked up by name, and Value throws if no country was found.
            var countryId = await new PelnoDorLoader(controller).GetCountryId("United Kingdom");
            var model = await controller.FillPelnoDor(countryId.Value);

            Assert.Equal("United Kingdom", model.Country.Region);
            // Only families 1 and 3 are kept for the United Kingdom, along with the fasteners,
            // inserts and mortars that belong to them.
            Assert.Equal(new[] { 1, 3 }, model.FastenerFamilies.Select(f => f.ID));
            Assert.Equal(new[] { 1, 2, 3, 4, 7, 8 }, model.Fasteners.Select(f => f.Id));
            // There is one component per fastener, with the same ids in the same order.
            Assert.Equal(model.Fasteners.Select(f => f.Id), model.FastenerComponents.Select(c => c.Id));
            Assert.Equal(new[] { 1, 2, 3, 4, 7, 8 }, model.Inserts.Select(i => i.ID));
            Assert.Equal(new[] { 1, 2 }, model.Mortars.Select(m => m.ID));
            Assert.Equal(3, model.MortarPackSizes.Count);
        }

        [Fact]
        public async Task Download_WithoutAToken_FindsNoCountry_AndNoData()
        {
            var controller = Controller(new AuthenticationService());

            // Without a token, no country is found and null is returned rather than an exception.
            Assert.Null(await new PelnoDorLoader(controller).GetCountryId("Germany"));
            // Even with an id passed directly, the model comes back with no country and no
            // fasteners.
            var model = await controller.FillPelnoDor(1);
            Assert.Null(model.Country);
            Assert.Empty(model.Fasteners);
        }

        /// <summary>What the login screen does: the token, then the ribbon's user.</summary>
        private static async Task Login()
        {
            // This is the same service the add-in resolves, so the ribbon and the notification
            // service see the token.
            var authentication = IoC.Get<IAuthenticationService>();
            authentication.Data = await ServerJobsTests.SignIn();
            PluginBootstrap.StateController.SetActiveUser(authentication.Data.Username);
        }

        [Fact]
        public async Task SecondLogin_ThePaneHearsNewDesignsAgain()
        {
            var host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
            new Startup().OnStartup(new UIControlledApplication(host));
            // Set again after startup, so that signing in and the notification connection reach
            // the fixture's server.
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
            var notifications = IoC.Get<INotificationService>();
            var heard = new ConcurrentQueue<DocumentModel>();
            // The pane's screen (WPF, not made here) listens from its first showing on.
            notifications.NewProfisEngineerFileEvent += (o, e) => heard.Enqueue(e.Document);
            var pane = host.GetDockablePane(new DockablePaneId(Guid.Parse(PluginLanguageConstants.DockablePaneGUIDConstant)));
            try
            {
                await Login();
                host.PressButton("Available designs", out _);
                await Until(() => notifications.State == NotificationConnectionState.Connected);
                // The pane is hidden first, because logout stays disabled while it is shown.
                pane.Hide();
                Assert.Equal(Result.Succeeded, host.PressButton("Logout", out _));
                // Logging out must close the notification connection before the second login.
                await Until(() => notifications.State == NotificationConnectionState.Closed);

                await Login();
                Assert.Equal(Result.Succeeded, host.PressButton("Available designs", out _));

                // The subscription follows the connection: a design is added until one is heard.
                var data = IoC.Get<IAuthenticationService>().Data;
                await Until(() => notifications.State == NotificationConnectionState.Connected);
                // A document is added on each poll until the handler hears one, so several may be
                // added, and only the first one heard is checked.
                await Until(() => !heard.IsEmpty, () => ServerJobsTests.AddDocument(data, "After the second login", "\0"));
                Assert.Equal("After the second login", heard.First().DocumentName);
            }
            finally
            {
                // Hides the pane and closes the connection even on failure, so later tests do not
                // inherit an open connection.
                pane.Hide();
                await notifications.CloseConnection();
            }
        }

        /// <summary>
        /// Checks at most 50 times, 200 ms apart (about 10 s plus the step time), and the final
        /// assertion fails the test if the condition was never met.
        /// </summary>
        private static async Task Until(Func<bool> done, Func<Task> step = null)
        {
            for (var i = 0; i < 50 && !done(); i++)
            {
                if (step != null) await step();
                await Task.Delay(200);
            }
            Assert.True(done());
        }

        [Fact]
        public async Task Shutdown_LogsTheUserOut()
        {
            var host = new UIControlledApplication(new UIApplication(new ControlledApplication("2022", LanguageType.English_USA)));
            var addIn = new Startup();
            addIn.OnStartup(host);
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
            var authentication = IoC.Get<IAuthenticationService>();
            authentication.Data = await ServerJobsTests.SignIn();
            // A separate HTTP provider sharing the add-in's authentication service, used to probe
            // whether the token is still accepted.
            var http = new HttpProviderService(authentication);
            var list = $"{ServerJobsTests.Documents}/listDocuments/false";
            // The token works before shutdown.
            Assert.Equal(HttpStatusCode.OK, (await http.GetAsync(list)).StatusCode);

            addIn.OnShutdown(host);

            // The logout is not awaited by the add-in.
            for (var i = 0; i < 100 && (await http.GetAsync(list)).StatusCode != HttpStatusCode.Unauthorized; i++)
            {
                await Task.Delay(100);
            }
            // Polls up to 100 times, 100 ms apart. The final answer must be 401, which shows the
            // server has ended the session.
            Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync(list)).StatusCode);
        }
    }
}
