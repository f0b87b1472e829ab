using System.Diagnostics;

namespace Plugins.Common.Utility
{
    /// <summary>
    /// Type for performing process operations.
    /// </summary>
    public static class ProcessUtils
    {
        /// <summary>
        /// Checks whether no process with the provided name is running.
        /// </summary>
        /// <param name="processName">The name of the process.</param>
        public static bool IsAppTurnedOff(string processName)
        {
            // The start value is always overwritten below; the result is true exactly when no
            // running process matches the name.
            bool isTurnedOff = true;

            // GetProcessesByName expects the bare process name without ".exe"; with the suffix it
            // finds nothing and reports the app as turned off.
            if (Process.GetProcessesByName(processName).Length == 0)
            {
                isTurnedOff = true;
            }
            else
            {
                isTurnedOff = false;
            }

            return isTurnedOff;
        }
    }
}
