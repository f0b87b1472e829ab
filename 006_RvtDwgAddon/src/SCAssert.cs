using System.Linq;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Audit;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    internal class SCAssert
    {
        /// <summary>
        /// Replacing or nulling this changes how every failed assert is shown. A null dispatcher
        /// only silences the message; the journal entry is still written.
        /// </summary>
        public static IErrorDispatcher Dispatcher
        {
            get
            {
                return _Dispatcher;
            }
            set
            {
                _Dispatcher = value;
            }
        }

        // Use in case of a fatal error, in which we continue from the next stage.
        // IMPORTANT   This assert should be used only when it is really necessary, because it
        // always pops a message to the user.
        // IMPORTANT II: Asserts are also shown when running headless with a dispatcher allocated
        // internally and a connected console. For that reason, it is also important to set a
        // dispatcher also in case of headless run of Revit, so critical errors are reported to.
        // the console.
        internal static void Assert(bool condition, string message = "")
        {
            if (condition == false)
            {
                // The journal entry is always written, even when error messages are disabled or no
                // dispatcher is set.
                ApplicationUtilities.WriteJournalComment("Cyborg: Assertion failed: " + message, true);
                Assert(message); // calls the dispatcher
            }
        }

        static IErrorDispatcher _Dispatcher = new ErrorDialogDispatcher();

        private static void Assert(string message)
        {
            // This setting suppresses only the dispatcher call, not the journal entry above.
            if (!SteelDwgSettingsManager.Instance.EnableErrorMessages)
            {
                return;
            }

            if (_Dispatcher != null)
            {
                _Dispatcher.ProcessError(message);
            }
        }
    }
}
