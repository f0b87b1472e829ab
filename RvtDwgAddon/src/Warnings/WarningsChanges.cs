using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace RvtDwgAddon.Warnings
{
    /// <summary>
    /// Warnings added to and removed from Revit elements by one steel change, kept so that undo
    /// and redo can replay them. A warning added and then removed again cancels out.
    /// </summary>
    internal class WarningsChanges
    {
        internal Dictionary<ElementId, HashSet<FailureDefinitionId>> NewWarnings { get; private set; }
            = new Dictionary<ElementId, HashSet<FailureDefinitionId>>();

        internal Dictionary<ElementId, HashSet<FailureDefinitionId>> DelWarnings { get; private set; }
            = new Dictionary<ElementId, HashSet<FailureDefinitionId>>();

        internal void AddWarning(ElementId id, FailureDefinitionId failure)
        {
            HashSet<FailureDefinitionId> deleted;
            if (DelWarnings.TryGetValue(id, out deleted) && deleted.Remove(failure))
            {
                if (deleted.Count == 0)
                    DelWarnings.Remove(id);
                return;
            }
            HashSet<FailureDefinitionId> added;
            if (!NewWarnings.TryGetValue(id, out added))
            {
                added = new HashSet<FailureDefinitionId>();
                NewWarnings.Add(id, added);
            }
            added.Add(failure);
        }

        /// <summary>
        /// Drops the warnings this change added to the element, and records as removed those the
        /// element already had in the document.
        /// </summary>
        internal void RemoveWarnings(Document doc, ElementId id)
        {
            NewWarnings.Remove(id);
            IList<FailureDefinitionId> existing = Autodesk.Revit.DB.Steel.SteelElementProperties.GetWarnings(doc, id);
            if (existing != null && existing.Count > 0)
            {
                HashSet<FailureDefinitionId> deleted;
                if (!DelWarnings.TryGetValue(id, out deleted))
                {
                    deleted = new HashSet<FailureDefinitionId>();
                    DelWarnings.Add(id, deleted);
                }
                deleted.UnionWith(existing);
            }
        }

        internal void Clear()
        {
            NewWarnings.Clear();
            DelWarnings.Clear();
        }
    }
}
