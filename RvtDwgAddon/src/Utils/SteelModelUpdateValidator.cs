using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// Tells the steel kernel whether a connection object may be recalculated: not while a
    /// document is closing (between DocumentClosing and DocumentClosed).
    /// </summary>
    internal class SteelModelUpdateValidator : ActiveConstructionElement.IConstructionUpdateValidator
    {
        public bool isConstructionUpdateAllowed(OpenDatabase db, PassiveConstructionObject passConObj)
        {
            return passConObj != null && !SteelModelSyncState.DuringClose;
        }
    }
}
