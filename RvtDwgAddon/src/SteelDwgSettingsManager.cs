/*
 * Holds process-wide switches for steel drawing behaviour in a single instance created once, when
 * the class is first used. The constructor reads the debug-mode flags a single time to choose
 * between the in-process and out-of-process calculation paths and to turn on auditing and error
 * messages. Drawing CAD entities is on by default, RegenUsingAModeler keeps its default of false,
 * and every setting stays writable afterwards.
 */
namespace RvtDwgAddon
{
    internal class SteelDwgSettingsManager
    {

        private static SteelDwgSettingsManager _Instance = new SteelDwgSettingsManager();
        internal static SteelDwgSettingsManager Instance => _Instance;

        private SteelDwgSettingsManager()
        {
            DrawCADEntities = true;
            EnableAudit = false;
            EnableErrorMessages = false;

            // This reads the same flag SteelAttDocument uses to pick its task queue type, so both
            // agree on whether a worker process is used.
            if(Utils.ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
            {
                UsingOutOfProcessMechanismForDelayedCalculation = false;
            }
            else
            {
                UsingOutOfProcessMechanismForDelayedCalculation = true;
            }
            
            if (Utils.ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonEnableAudit"))
            {
                EnableAudit = true;
            }

            if (Utils.ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonEnableErrorMessages"))
            {
                EnableErrorMessages = true;
            }
        }

        internal bool DrawCADEntities { get; set; }
       
        internal bool EnableAudit { get; set; }

        internal bool RegenUsingAModeler { get; set; }

        internal bool EnableErrorMessages { get; set; }

        internal bool UsingOutOfProcessMechanismForDelayedCalculation { get; set; }
    }
}
