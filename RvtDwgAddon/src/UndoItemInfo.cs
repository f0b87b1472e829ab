using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvtDwgAddon.Tasks;
using RvtDwgAddon.Warnings;

namespace RvtDwgAddon
{
    /// <summary>
    /// What one Revit undo item holds for the steel model: the model-changes increment to swap in
    /// on undo/redo, the task it ran, the warnings it changed and the ids it touched.
    /// </summary>
    internal class UndoItemInfo
    {
        /// <summary>
        /// False when undo/redo has no drawing database step for this item (warnings only).
        /// </summary>
        public bool HasChanges { get; set; } = true;

        /// <summary>
        /// True for the item that attached the steel model to the document.
        /// </summary>
        public bool Attach { get; set; }

        public SteelModelChangesIncrement EmciState { get; set; }

        public IASTask Task { get; set; }

        public WarningsChanges WarningsChanges { get; set; }

        public HashSet<Guid> IdsChanged { get; set; } = new HashSet<Guid>();

        public HashSet<ElementId> RvtIdsChanged { get; set; } = new HashSet<ElementId>();
    }
}
