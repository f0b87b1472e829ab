using Autodesk.Revit.UI;
using Plugins.Common;
using Revit.Plugin.RevitUtils;

namespace Revit.Plugin
{
    /// <summary>
    /// Starts the add-in's parts once IoC, translations and the pane are set up: the ribbon and the
    /// controller that keeps it in step with the login state, which the commands reach through here,
    /// and the external event of the baseplate builder.
    /// </summary>
    public static class PluginBootstrap
    {
        public static RibbonManager RibbonManager { get; private set; }

        public static PluginStateController StateController { get; private set; }

        public static void Initialize(UIControlledApplication application)
        {
            // The add-in's settings are read from the .config file beside this assembly.
            ApplicationSettings.PluginAssemblyLocation = typeof(PluginBootstrap).Assembly.Location;

            RibbonManager = new RibbonManager(application);
            StateController = new PluginStateController(RibbonManager);

            // The event that places baseplates and anchors from the imported design.
            BaseplateAnchorBuilder.CreateExternalEvent();
        }
    }
}
