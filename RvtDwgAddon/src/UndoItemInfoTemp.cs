/*
 * Holds one Revit change for undo handling, together with merge details: whether it was merged,
 * the earlier change, a transform, a position that stays -1 until set, and transforms keyed by
 * Guid.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
    internal class UndoItemInfoTemp
    {
        public UndoItemInfoTemp(ChangeInfo_BasicChange change)
        {
            Change = change;
        }

        public ChangeInfo_BasicChange Change { get; set; }

        public bool MergedChange { get; set; }

        public ChangeInfo_BasicChange MergedChangeOld { get; set; }

        public Transform MergedChangeTrf { get; set; }

        public int MergedChangePos { get; set; } = -1;

        public Dictionary<Guid, Transform> PrevTrickTransforms = new Dictionary<Guid, Transform>();
    }
}
