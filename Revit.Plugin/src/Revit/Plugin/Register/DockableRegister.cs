/*
 * Registers the designs dockable pane with the host and keeps it, and the application it was
 * registered with, in static fields for later show and hide calls. Startup calls
 * RegisterDockablePane first. HidePane and the visibility handler rely on that call, because
 * HidePane reads the stored application. Visibility events update the shared open-window flag,
 * refresh the ribbon, and reopen the notification connection when the pane appears. Registration
 * failures are reported to the user if the pane already exists, and are always logged.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Plugins.Common.Enums;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Revit.Plugin.DockablePanel;
using System;
using System.Diagnostics;
using static Plugins.Common.Log.LogBase;

namespace Revit.Plugin.Register
{
    public class DockableRegister
    {
        /// <summary>
        /// One identifier, built once from a GUID constant, serves for registering, showing, hiding
        /// and filtering visibility events, so all four refer to the same pane.
        /// </summary>
        private static readonly DockablePaneId _dockablePaneId = new DockablePaneId(Guid.Parse(PluginLanguageConstants.DockablePaneGUIDConstant));
        private static DesignsPanel _panel;
        private static UIControlledApplication _uiControlledApp;

        internal static void HidePane()
        {
            // Throws if the application field has not been set by RegisterDockablePane or
            // SetControlledApplication.
            _uiControlledApp.GetDockablePane(_dockablePaneId).Hide();
        }

        internal static void RegisterDockablePane(UIControlledApplication application)
        {
            try
            {
                // The panel is created before the application is stored, so an exception in its
                // constructor leaves the application field unset.
                _panel = new DesignsPanel();
                _uiControlledApp = application;
                application.RegisterDockablePane(_dockablePaneId, PluginLanguageConstants.DockablePaneTitleConstant, _panel);
            }
            catch (Exception ex)
            { 
                // A second registration attempt lands here; the dialog appears only in that case,
                // and the failure is logged either way.
                if (DockablePane.PaneIsRegistered(_dockablePaneId))
                {
                    TaskDialog.Show(PluginLanguageConstants.DockablePaneTitleConstant, PluginLanguageConstants.PanelAlreadyRegisteredConstant);
                }

                // Frame 0 is the method that threw; its name and line number are put into the log
                // message together with the exception text.
                StackFrame stackFrame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnableToRegisterPanelErrorConstant, ex.Message, stackFrame.GetMethod().Name, stackFrame.GetFileLineNumber()),
                    LogState.Error);
            }
        }

        /// <summary>
        /// The host shows or hides the designs pane: the ribbon follows. Its screen connects to the
        /// notifications only when it is made, once, so a pane shown again after a logout reconnects.
        /// </summary>
        internal static void OnPaneVisibilityChanged(object sender, DockableFrameVisibilityChangedEventArgs e)
        {
            // The host raises this event for every dockable pane, including those of other
            // add-ins, so events for other panes are ignored.
            if (!_dockablePaneId.Equals(e.PaneId))
            {
                return;
            }

            PluginStateController.AvailableDesignsWindowOpen = e.DockableFrameShown;
            PluginBootstrap.StateController.Update();
            var notificationService = IoC.Get<INotificationService>();
            // Any state other than Closed is left alone, so an existing connection is not started
            // a second time.
            if (e.DockableFrameShown && notificationService.State == NotificationConnectionState.Closed)
            {
                notificationService.InitializeConnection();
            }
        }

        internal static void ShowDockablePane(ExternalCommandData commandData)
        {
            // If the pane was never registered, the user gets a dialog instead of an exception
            // from GetDockablePane.
            var paneIsRegistered = DockablePane.PaneExists(_dockablePaneId);
            if (paneIsRegistered)
            {
                commandData.Application.GetDockablePane(_dockablePaneId).Show();
            } else
            {
                TaskDialog.Show(PluginLanguageConstants.DockablePaneTitleConstant, PluginLanguageConstants.DockablePaneNotRegisteredConstant);
            }
        }

        internal static DesignsPanel GetDesignsPanel() {
            return _panel;
        }

        /// <summary>
        /// Replaces only the reference that GetDesignsPanel returns; the object handed to the host
        /// at registration stays registered.
        /// </summary>
        internal static void SetDesignsPanel(DesignsPanel panel) {
            _panel = panel;
        }

        internal static UIControlledApplication GetControlledApplication() {
            return _uiControlledApp;
        }

        internal static void SetControlledApplication(UIControlledApplication application)
        {
            _uiControlledApp = application;
        }
    }
}
