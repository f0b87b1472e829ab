// Stand-in for the host's checking out of elements the user's edits touch in a workshared document: as a transaction commits (after the updaters), the host asks the steel add-in which elements its steel changes touch and checks them out to the user.
using System.Collections.Generic;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly HashSet<ElementId> _checkedOut = new HashSet<ElementId>();

        /// <summary>The elements checked out to the user for the edits made in this document.</summary>
        public ICollection<ElementId> CheckedOutElementIds => _checkedOut;

        /// <summary>The host checks out the elements the steel add-in names for the transaction's steel changes.</summary>
        internal void CheckOutSteelChanges()
        {
            ISteelModelCallback callback = Steel.SteelModelManager.GetInstance().Callback;
            if (callback == null)
                return;
            callback.GetElementsToCheckout(this, out ISet<ElementId> ids);
            _checkedOut.UnionWith(ids ?? new HashSet<ElementId>());
        }
    }
}
