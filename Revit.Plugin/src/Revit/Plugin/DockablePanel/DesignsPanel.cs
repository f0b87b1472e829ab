using Autodesk.Revit.UI;
using Plugins.Common.Interfaces.Services;
using Plugins.Controls.Controls;
using Revit.Plugin.Register;

namespace Revit.Plugin.DockablePanel
{
    /// <summary>
    /// The designs pane; its screen is made when the host first shows the pane, after login, as
    /// the screen reads the signed-in user when it is made.
    /// </summary>
    public class DesignsPanel : IDockablePaneProvider
    {
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            var authenticationService = IoC.Get<IAuthenticationService>();
            var control = new AvailableDesignsControl(IoC.Get<INotificationService>(), IoC.Get<IHttpProviderService>(),
                authenticationService, IoC.Get<ILocalizationService>());

            // A 401 reply ends the session: the user is signed out and the pane closes.
            control.AccessTokenExpired += (sender, e) =>
            {
                authenticationService.Data = null;
                PluginBootstrap.StateController.SetActiveUser(string.Empty);
                DockableRegister.HidePane();
            };

            // Importing a design places it on the selected columns, through the external event.
            control.Notify += BaseplateAnchorBuilder.RaiseOrWarn;

            data.FrameworkElement = control;
            data.InitialState = new DockablePaneState
            {
                DockPosition = DockPosition.Right,
                MinimumWidth = Constants.MinimumAvailableDesignsWidth
            };
        }
    }
}
