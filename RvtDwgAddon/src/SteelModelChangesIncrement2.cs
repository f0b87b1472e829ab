using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
    /// <summary>
    /// The result of a task run by the host's worker: the increment of steel changes it made and the
    /// warnings it raised, sent back as bytes and applied to the document's steel model.
    /// Layout: Int32 byte count of the increment, the increment, Int32 1 and the warnings (or 0).
    /// </summary>
    internal class SteelModelChangesIncrement2 : SteelModelChangesIncrement
    {
        internal SteelModelChangesIncrement2()
        {
        }

        internal SteelModelChangesIncrement2(SteelModelChanges changes)
            : base(changes)
        {
        }

        internal SteelModelChangesIncrement2(byte[] buff)
            : base(IncrementBytes(buff))
        {
            int nIdx = 4 + BitConverter.ToInt32(buff, 0);
            if (nIdx + 4 <= buff.Length && BitConverter.ToInt32(buff, nIdx) == 1)
            {
                nIdx += 4;
                Warnings = MemoryWarningsList.SetFrom(buff, ref nIdx);
            }
        }

        private static byte[] IncrementBytes(byte[] buff)
        {
            int size = BitConverter.ToInt32(buff, 0);
            byte[] increment = new byte[size];
            Array.Copy(buff, 4, increment, 0, size);
            return increment;
        }

        internal MemoryWarningsList Warnings { get; set; }

        internal override byte[] GetBinaryData()
        {
            byte[] increment = base.GetBinaryData() ?? new byte[0];
            MemoryStream ms = new MemoryStream();
            ms.Write(BitConverter.GetBytes(increment.Length), 0, 4);
            ms.Write(increment, 0, increment.Length);
            if (Warnings != null)
            {
                ms.Write(BitConverter.GetBytes(1), 0, 4);
                Warnings.SaveTo(ms);
            }
            else
            {
                ms.Write(BitConverter.GetBytes(0), 0, 4);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Applies the worker's result to the task it ran: the changes go into the steel model, the
        /// task is marked executed with its changes and warnings, and the graphics the worker made
        /// are kept with their objects. The host then runs the task's Revit side.
        /// </summary>
        internal void Apply(Document doc, Guid taskId, ISet<ElementId> rvtIdsForWhichGraphicsIsAlreadyUpdated,
            IList<SteelElementGeometryHistoryData> geomData)
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return;
            Tasks.IASTask task = att.Tasks.GetTaskById(taskId);
            if (task == null)
                return;

            ApplyTo(att);

            SteelModelChanges changes = new SteelModelChanges();
            foreach (Guid uid in NewItems)
                changes.AddNewItem(att.RevitLink.GetExtHandle(uid), uid);
            foreach (Guid uid in ChangedItems)
                changes.AddChangedItem(att.RevitLink.GetExtHandle(uid), uid);
            foreach (Guid uid in ErasedItems)
                changes.AddErasedItem(att.RevitLink.GetExtHandle(uid), uid);

            if (geomData != null && geomData.Any())
            {
                using (new FabricationReadOnlyTransaction(doc))
                {
                    foreach (SteelElementGeometryHistoryData data in geomData)
                    {
                        FilerObject fo = SteelModelManager.Instance.GetASObject(doc, data.GetGuid());
                        int size = data.GetGeometryGenerationHistorySize();
                        if (fo == null || size <= 0)
                            continue;
                        using (MarshalBufferManager buffer = new MarshalBufferManager(size))
                        {
                            data.GetGeometryGenerationHistory(buffer.Buffer);
                            AsyncRvtDataSerializer.SaveGraphicalData(fo, buffer.GetBytes());
                        }
                    }
                }
            }

            task.ExecChanges = changes;
            task.ExecWarnings = Warnings;
            task.RvtIdsForWhichGraphicsIsAlreadyUpdated = rvtIdsForWhichGraphicsIsAlreadyUpdated;
            task.Executed = true;
        }
    }
}
