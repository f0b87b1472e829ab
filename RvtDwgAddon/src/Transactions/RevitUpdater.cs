using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon.Transactions
{
    /// <summary>
    /// Carries the steel model's changes over to Revit after a fabrication transaction or a task:
    /// Revit elements of erased steel objects are deleted, new ones created, and the graphics of
    /// changed ones regenerated (except those already up to date).
    /// </summary>
    internal class RevitUpdater
    {
        private readonly Document _doc;
        private readonly HashSet<ElementId> _changedRvtIds = new HashSet<ElementId>();
        private readonly HashSet<ElementId> _upToDateRvtIds = new HashSet<ElementId>();
        private readonly HashSet<ElementId> _delayedRvtIds = new HashSet<ElementId>();
        private SteelModelChanges _changes;

        internal RevitUpdater(Document doc)
        {
            _doc = doc;
        }

        internal void AddRvtIdsWithAlreadyUpToDateGraphics(IEnumerable<ElementId> ids)
        {
            if (ids != null)
                _upToDateRvtIds.UnionWith(ids);
        }

        /// <summary>
        /// The elements a task showed as calculating get their graphics back when it is applied.
        /// </summary>
        internal void AddRevitElementsMarkedAsDelayed(ChangesFromRvt changesFromRvt)
        {
            _delayedRvtIds.UnionWith(changesFromRvt.GetCalculatingRvtIds());
        }

        /// <summary>
        /// Reads the steel model's pending changes and the Revit elements of the changed and new
        /// steel objects (a subelement counts as its main element).
        /// </summary>
        internal void CollectChangedElements()
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(_doc);
            if (att == null || att.RevitLink == null)
                return;
            SteelModelChanges changes = SteelDwgServices.Instance.Changes.GetChanges(att.ExtModelId);
            if (changes == null)
                return;
            _changes = changes;
            foreach (Guid uid in changes.ChangedItems.Values.Concat(changes.NewItems.Values))
            {
                ElementId id = att.RevitLink.GetRevitId(uid);
                if (id == ElementId.InvalidElementId)
                    id = SteelModelUtilities.GetParentForSubelement(_doc, uid);
                if (id != ElementId.InvalidElementId)
                    _changedRvtIds.Add(id);
            }
        }

        internal ISet<ElementId> GetChangedRvtIds()
        {
            return _changedRvtIds;
        }

        /// <summary>
        /// Applies the collected changes to Revit; returns 0 on success, 1 when applying failed.
        /// strRegenInfo gets a line on what was regenerated.
        /// </summary>
        internal int UpdateRevit(ref string strRegenInfo, bool bAskRevit2UpdateGraphics)
        {
            int result = 0;
            try
            {
                if (_changes != null)
                    SteelModelManager.ApplyExtChanges2Rvt(_doc, _changes, !_doc.IsModifiable);

                HashSet<ElementId> toRedraw = new HashSet<ElementId>(_changedRvtIds);
                toRedraw.UnionWith(_delayedRvtIds);
                toRedraw.ExceptWith(_upToDateRvtIds);
                toRedraw.RemoveWhere(id => id == ElementId.InvalidElementId || _doc.GetElement(id) == null);
                if (bAskRevit2UpdateGraphics && toRedraw.Any())
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(
                        _doc, toRedraw, new HashSet<ElementId>());
                }
                strRegenInfo = (strRegenInfo ?? string.Empty) + string.Format(" regenerated: {0}", toRedraw.Count);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                result = 1;
            }
            return result;
        }
    }
}
