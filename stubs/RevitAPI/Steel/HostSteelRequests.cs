// Stand-in for what the host asks of the steel add-in beyond documents: it tells of deleted steel elements (the user's deletion), and asks the registered connections provider for connection types, their descriptions and code-check status.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelManager
    {
        /// <summary>Elements standing for steel objects were deleted: the add-in is told their ids and steel uids.</summary>
        internal void SteelElementsDeleted(Document doc, IList<ElementId> ids, IDictionary<ElementId, Guid> uids)
        {
            if (Callback != null && ids.Count > 0)
                Callback.ElementsDeleted(doc, ids, ids.Select(id => uids[id]).ToList());
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public static partial class StructuralConnectionsProviderRegistry
    {
        /// <summary>
        /// The connection types the provider offers for a connection element, or for none (every
        /// type); null when there is no provider or it fails.
        /// </summary>
        internal static IList<Guid> GetAvailableConnectionTypes(Document doc, ElementId connectionId)
        {
            StructuralConnectionsProviderData data = new StructuralConnectionsProviderData(doc) { ConnectionId = connectionId ?? ElementId.InvalidElementId };
            return Provider != null && Provider.GetAvailableConnectionTypes(data) ? data.ConnectionTypeGuids : null;
        }

        /// <summary>A connection type's description from the provider; null when there is none.</summary>
        internal static StructuralConnectionTypeInfoData GetTypeInfo(Document doc, Guid connectionTypeGuid)
        {
            StructuralConnectionTypeInfoData data = new StructuralConnectionTypeInfoData(doc, connectionTypeGuid);
            return Provider != null && Provider.GetTypeInfo(data) ? data : null;
        }

        /// <summary>Whether the type can be code-checked; null when the provider does not know the type.</summary>
        internal static bool? GetTypeCodeCheckingStatus(Document doc, Guid connectionTypeGuid)
        {
            StructuralConnectionTypeInfoData data = new StructuralConnectionTypeInfoData(doc, connectionTypeGuid);
            return Provider != null && Provider.GetTypeCodeCheckingStatus(data) ? data.CodeChecking : (bool?)null;
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    public partial class UIApplication
    {
        /// <summary>
        /// The connection types the host lists for the active document's connection (or for none):
        /// each type the provider offers, described by it.
        /// </summary>
        public IList<StructuralConnectionTypeInfoData> GetConnectionTypes(ElementId connectionId)
        {
            Document document = SteelDocument;
            IList<Guid> types = StructuralConnectionsProviderRegistry.GetAvailableConnectionTypes(document, connectionId) ?? new List<Guid>();
            return types.Select(t => StructuralConnectionsProviderRegistry.GetTypeInfo(document, t)).Where(info => info != null).ToList();
        }

        /// <summary>
        /// The user deletes elements of the active document, in one transaction: the steel add-in
        /// is told of the steel elements among them, and what goes with them in the steel model
        /// (a plate's bolts, a member's connections) is deleted by its updater and its steel
        /// synchronization. The ids of all the elements deleted.
        /// </summary>
        public IList<ElementId> DeleteElements(ICollection<ElementId> ids)
        {
            Document document = SteelDocument;
            List<ElementId> before = document.Elements.Select(e => e.Id).ToList();
            InTransaction("Delete", d => { d.Delete(ids); return true; });
            return before.Where(id => document.GetElement(id) == null).ToList();
        }
    }
}
