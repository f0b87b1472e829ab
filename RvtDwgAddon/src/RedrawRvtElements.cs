/*
 * A task that, after the base task runs, asks Revit's steel model manager for a graphical update
 * of the affected Revit elements. Create returns null for a null or invalid document, and Execute
 * sends no request when no valid ids are left.
 */
using System.Linq;
using System.Collections.Generic;
using RvtDwgAddon.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

namespace RvtDwgAddon
{
    internal sealed class RedrawRvtElements : ASTaskBase
    {
        Document _activeDoc;

        internal ISet<ElementId> AffectedRvtElementIds { get; set; } = new HashSet<ElementId>();

        RedrawRvtElements(Document doc)
        {
            _activeDoc = doc;
        }

        internal static RedrawRvtElements Create(Document doc)
        {
            if (doc == null || !doc.IsValidObject)
                return null;

            return new RedrawRvtElements(doc);
        }

        public override bool Execute(bool bPropagateChanges)
        {
            bool res = base.Execute(bPropagateChanges);

            // only the affected rvt elements need to be redrawn
            if ( !AffectedRvtElementIds.Any())
                return res;

            // Invalid ids are dropped; if none remain, no update is requested.
            var rvtIds = new HashSet<ElementId>(from id in AffectedRvtElementIds where id != ElementId.InvalidElementId select id);
            if ( rvtIds.Any())
                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(_activeDoc, rvtIds, new HashSet<ElementId>());
            return res;
        }
    }
}
