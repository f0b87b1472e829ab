/*
 * Starts the design add-in in a host built for version 2022 and a chosen language, then checks the
 * ribbon's texts, the enabled state of its buttons and the registration of the designs pane.
 * Buttons are read by panel index from the single ribbon tab, and they follow the login state and
 * whether the pane is shown. The last test calls the private assembly resolver through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;
using Revit.Plugin;
using Serilog;
using Xunit;

namespace Tests.Plugin
{
    /// <summary>The design add-in started by the stand-in host, as the example starts it.</summary>
    public class StartupTests
    {
        private static (UIApplication Host, Startup AddIn) Start(LanguageType language)
        {
            var host = new UIApplication(new ControlledApplication("2022", language));
            var addIn = new Startup();
            Assert.Equal(Result.Succeeded, addIn.OnStartup(new UIControlledApplication(host)));
            return (host, addIn);
        }

        private static RibbonItem[] Items(UIApplication host, int panel) =>
            host.GetRibbonPanels(host.GetRibbonTabNames().Single()).ElementAt(panel).GetItems().ToArray();

        [Fact]
        public void OnStartup_BuildsTheRibbonInTheHostLanguage_AndRegistersThePane()
        {
            var (host, _) = Start(LanguageType.German);

            Assert.Equal("Entwürfe", host.GetRibbonTabNames().Single());
            var buttons = Items(host, 0);
            Assert.Equal(new[] { "Anmelden", "Verfügbare Entwürfe", "Ankerdatenbank aktualisieren" }, buttons.Select(b => b.ItemText));
            // Before login, only the first button (login) is enabled.
            Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.Enabled));
            // Keys without a German text fall back to the default translations.
            Assert.Equal("Website: " + Constants.ProfisEngineeringUrl, Items(host, 1)[2].ItemText);
            // The pane is registered during startup, before it is ever shown.
            Assert.True(DockablePane.PaneIsRegistered(new DockablePaneId(Guid.Parse(PluginLanguageConstants.DockablePaneGUIDConstant))));
        }

        [Fact]
        public void ButtonState_FollowsTheLoginState_AndTheDesignsWindow()
        {
            var (host, _) = Start(LanguageType.English_USA);
            var buttons = Items(host, 0);

            IoC.Get<IAuthenticationService>().Data = new AuthenticationData { AccessToken = "token", UserId = "u-1", Username = "anna" };
            // Setting both the token and the active user mirrors a login, and the first button
            // turns into logout.
            PluginBootstrap.StateController.SetActiveUser("anna");
            Assert.Equal("Logout", buttons[0].ItemText);
            Assert.Equal(new[] { true, true, true }, buttons.Select(b => b.Enabled));
            // The first item of the second panel shows the user's name.
            Assert.Equal("Username anna", Items(host, 1)[0].ItemText);

            // The designs pane, shown by its button, keeps logout and the list disabled until the
            // user closes it (its content is WPF: the host shows it empty here).
            Assert.Equal(Result.Succeeded, host.PressButton("Available designs", out _));
            var pane = host.GetDockablePane(new DockablePaneId(Guid.Parse(PluginLanguageConstants.DockablePaneGUIDConstant)));
            try
            {
                Assert.True(pane.IsShown());
                // While the pane is shown, logout and the list button are disabled, and the update
                // button stays enabled.
                Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.Enabled));
            }
            finally
            {
                pane.Hide();
            }
            Assert.Equal(new[] { true, true, true }, buttons.Select(b => b.Enabled));

            // The same button now logs out.
            Assert.Equal(Result.Succeeded, host.PressButton("Logout", out _));
            // Logging out clears the authentication data.
            Assert.Null(IoC.Get<IAuthenticationService>().Data);
            Assert.Equal("Login", buttons[0].ItemText);
            Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.Enabled));

            // A session that ends while the pane is open (the pane's steps on a 401) lets the user
            // log in again.
            IoC.Get<IAuthenticationService>().Data = new AuthenticationData { AccessToken = "token", UserId = "u-1", Username = "anna" };
            PluginBootstrap.StateController.SetActiveUser("anna");
            Assert.Equal(Result.Succeeded, host.PressButton("Available designs", out _));
            IoC.Get<IAuthenticationService>().Data = null;
            // Clearing the token and the user while the pane is open stands for the session
            // ending.
            PluginBootstrap.StateController.SetActiveUser(string.Empty);
            pane.Hide();
            // Once the pane is hidden, the buttons show the logged-out state and login is enabled
            // again.
            Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.Enabled));
        }

        [Fact]
        public void AssemblyResolver_LooksOnlyInTheAddInFolder()
        {
            var (_, addIn) = Start(LanguageType.English_USA);
            // The method is private, so it is found by name, and renaming it breaks this test.
            var resolver = typeof(Startup).GetMethod("AssemblyResolver", BindingFlags.NonPublic | BindingFlags.Instance);
            var logger = new LoggerConfiguration().CreateLogger();
            Func<string, Assembly> resolve = name => (Assembly)resolver.Invoke(addIn, new object[] { new ResolveEventArgs(name), logger });

            // The version in the request does not stop the file in the add-in folder from being
            // returned.
            var found = resolve("Ninject, Version=1.0.0.0");
            Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(Startup).Assembly.Location), "Ninject.dll"), found.Location);
            // A name with no matching file resolves to null.
            Assert.Null(resolve("Not.There"));
            // A name already ending in ".dll" is not matched.
            Assert.Null(resolve("Ninject.dll"));
        }
    }
}
