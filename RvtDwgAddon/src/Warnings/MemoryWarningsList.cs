/*
 * Keeps steel warnings in memory, each aimed at either a Revit element id or a steel object uid,
 * plus the sets of element ids and uids whose earlier warnings were cleared. SaveTo writes the
 * whole list to a stream and SetFrom reads it back from a byte array at a moving index, so the two
 * must stay in step field for field. Post turns uid targets into Revit elements through the
 * document's Revit link, clears the cleared elements' warnings, then posts the kept warnings. Any
 * target with no Revit element is skipped.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RvtDwgAddon
{
    /// <summary>
    /// Warnings raised while a task runs apart from the document (in the worker): kept in memory,
    /// sent back with the task's result, and posted to the document when the result is applied.
    /// </summary>
    internal class MemoryWarningsList
    {
        internal class Warning
        {
            /// <summary>
            /// Only one target is set; the other keeps its default (InvalidElementId or
            /// Guid.Empty), which CountWarningsFor and Post use to tell them apart.
            /// </summary>
            public ElementId _targetId = ElementId.InvalidElementId;
            public Guid _asUid = Guid.Empty;
            public FailureDefinitionId _failId;
        }

        private List<Warning> _warnings = new List<Warning>();
        private HashSet<ElementId> _clearedElemIds = new HashSet<ElementId>();
        private HashSet<Guid> _clearedUids = new HashSet<Guid>();

        internal MemoryWarningsList()
        {
        }

        internal MemoryWarningsList(MemoryWarningsList other)
        {
            // Each Warning is copied, so changing a field in one list leaves the other unchanged.
            _warnings = other._warnings.Select(w => new Warning { _targetId = w._targetId, _asUid = w._asUid, _failId = w._failId }).ToList();
            _clearedElemIds = new HashSet<ElementId>(other._clearedElemIds);
            _clearedUids = new HashSet<Guid>(other._clearedUids);
        }

        internal List<Warning> Warnings
        {
            get { return _warnings; }
        }

        internal void AddWarning(Guid asUid, FailureDefinitionId failId)
        {
            _warnings.Add(new Warning { _asUid = asUid, _failId = failId });
        }

        internal void AddWarning(ElementId elemId, FailureDefinitionId failId)
        {
            _warnings.Add(new Warning { _targetId = elemId, _failId = failId });
        }

        internal void ClearWarnings(ElementId elemId)
        {
            // Drops only warnings already added; the id is also recorded so Post clears the
            // document's earlier warnings for it.
            _warnings.RemoveAll(w => w._targetId == elemId);
            _clearedElemIds.Add(elemId);
        }

        internal void ClearWarnings(Guid asUid)
        {
            // Same as the element case, but keyed by uid and resolved to an element only in Post.
            _warnings.RemoveAll(w => w._asUid == asUid);
            _clearedUids.Add(asUid);
        }

        internal int CountWarningsFor(ElementId elemId, Guid asUid)
        {
            // An invalid id or empty uid argument matches nothing on that side; for example,
            // (InvalidElementId, uid) counts only warnings aimed at that uid.
            return _warnings.Count(w => (elemId != ElementId.InvalidElementId && w._targetId == elemId)
                || (asUid != Guid.Empty && w._asUid == asUid));
        }

        /// <summary>
        /// The Revit elements whose earlier warnings this run cleared.
        /// </summary>
        internal HashSet<ElementId> GetElemIdsToRemoveWarnings(Document doc)
        {
            HashSet<ElementId> ids = new HashSet<ElementId>(_clearedElemIds);
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null && att.RevitLink != null)
            {
                foreach (Guid uid in _clearedUids)
                {
                    // A cleared uid with no Revit element in the link adds nothing.
                    ElementId id = att.RevitLink.GetRevitId(uid);
                    if (id != ElementId.InvalidElementId)
                        ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// Posts the list to the document: the cleared elements lose their warnings first, then the
        /// collected warnings are posted.
        /// </summary>
        internal void Post(Document doc)
        {
            // Clearing comes before posting, so the warnings posted here are not removed along
            // with the old ones.
            foreach (ElementId id in GetElemIdsToRemoveWarnings(doc))
                RvtExtWarnings.ClearWarnings(doc, id);
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            foreach (Warning w in _warnings)
            {
                ElementId id = w._targetId;
                // The uid is looked up only when the warning has no element id; without
                // attachments such a warning is dropped.
                if (id == ElementId.InvalidElementId && att != null && att.RevitLink != null)
                    id = att.RevitLink.GetRevitId(w._asUid);
                if (id != ElementId.InvalidElementId)
                    RvtExtWarnings.PostWarning(doc, id, w._failId);
            }
        }

        internal void SaveTo(MemoryStream ms)
        {
            // Layout: count, then 36 bytes per warning (4-byte id, 16-byte uid, 16-byte failure
            // guid), then cleared-id count with 4-byte ids, then cleared-uid count with 16-byte
            // uids; one warning and no cleared items gives 4+36+4+4 = 48 bytes.
            ms.Write(BitConverter.GetBytes(_warnings.Count), 0, 4);
            foreach (Warning w in _warnings)
            {
                ms.Write(BitConverter.GetBytes(w._targetId.IntegerValue), 0, 4);
                ms.Write(w._asUid.ToByteArray(), 0, 16);
                ms.Write(w._failId.Guid.ToByteArray(), 0, 16);
            }
            ms.Write(BitConverter.GetBytes(_clearedElemIds.Count), 0, 4);
            foreach (ElementId id in _clearedElemIds)
                ms.Write(BitConverter.GetBytes(id.IntegerValue), 0, 4);
            ms.Write(BitConverter.GetBytes(_clearedUids.Count), 0, 4);
            foreach (Guid uid in _clearedUids)
                ms.Write(uid.ToByteArray(), 0, 16);
        }

        internal static MemoryWarningsList SetFrom(byte[] buff, ref int nIdx)
        {
            MemoryWarningsList list = new MemoryWarningsList();
            // Reads in SaveTo's order and leaves nIdx just past the list, so the caller can read
            // on from there.
            int count = BitConverter.ToInt32(buff, nIdx); nIdx += 4;
            for (int i = 0; i < count; ++i)
            {
                Warning w = new Warning();
                w._targetId = new ElementId(BitConverter.ToInt32(buff, nIdx)); nIdx += 4;
                w._asUid = ReadGuid(buff, ref nIdx);
                w._failId = new FailureDefinitionId(ReadGuid(buff, ref nIdx));
                list._warnings.Add(w);
            }
            count = BitConverter.ToInt32(buff, nIdx); nIdx += 4;
            for (int i = 0; i < count; ++i)
            {
                list._clearedElemIds.Add(new ElementId(BitConverter.ToInt32(buff, nIdx))); nIdx += 4;
            }
            count = BitConverter.ToInt32(buff, nIdx); nIdx += 4;
            for (int i = 0; i < count; ++i)
                list._clearedUids.Add(ReadGuid(buff, ref nIdx));
            return list;
        }

        private static Guid ReadGuid(byte[] buff, ref int nIdx)
        {
            byte[] bytes = new byte[16];
            // Takes the 16 bytes at nIdx and moves nIdx past them.
            Array.Copy(buff, nIdx, bytes, 0, 16);
            nIdx += 16;
            return new Guid(bytes);
        }
    }
}
