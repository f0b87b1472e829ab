using System.Linq;
using System.Runtime.CompilerServices;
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
                // The dialog dispatcher is made on first use, so that asserts that hold name no window type.
                if (!_DispatcherSet)
                {
                    _Dispatcher = NewDialogDispatcher();
                    _DispatcherSet = true;
                }
                return _Dispatcher;
            }
            set
            {
                _Dispatcher = value;
                _DispatcherSet = true;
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

        // The dialog names WPF types: it is made in a method of its own, so that a dispatcher set in its place runs without them.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static IErrorDispatcher NewDialogDispatcher() => new ErrorDialogDispatcher();

        static IErrorDispatcher _Dispatcher;
        static bool _DispatcherSet;

        private static void Assert(string message)
        {
            // This setting suppresses only the dispatcher call, not the journal entry above.
            if (!SteelDwgSettingsManager.Instance.EnableErrorMessages)
            {
                return;
            }

            if (Dispatcher != null)
            {
                Dispatcher.ProcessError(message);
            }
        }
    }
}
