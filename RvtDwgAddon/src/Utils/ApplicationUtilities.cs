using System;

using Autodesk.Revit.ApplicationServices;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// The host application the add-in was started by, its debug switches and its journal.
    /// </summary>
    internal static class ApplicationUtilities
    {
        internal static ControlledApplication App { get; set; }

        /// <summary>
        /// A debug switch is on when the environment variable of that name is set to 1 or true.
        /// </summary>
        internal static bool IsDebugModeEnabled(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes a comment to the host's journal; with bTimeStamp the time comes first.
        /// </summary>
        internal static void WriteJournalComment(string comment, bool bTimeStamp = true)
        {
            if (App != null)
                App.WriteJournalComment(comment, bTimeStamp);
        }
    }
}
