using Autodesk.Revit.DB;
using RvtDwgAddon.Worksharing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of the detailed torsors usage of a joint design module.
    /// </summary>
    internal class ChangeInfo_JointDesignModuleUseDetailedTorsorsChange : ChangeInfo_JointDesignChange
    {
        /// <summary>
        /// Kept as an int and written as four bytes; the value is passed through unchanged.
        /// </summary>
        private int _useDetailedTorsors;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_JointDesignModuleUseDetailedTorsorsChange()
            : base(SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="useDetailedTorsors"></param>
        /// <param name="materials"></param>
        public ChangeInfo_JointDesignModuleUseDetailedTorsorsChange(Guid targetSteelElementId, int useDetailedTorsors, ICollection<ElementId> materials) :
            base(SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged, targetSteelElementId, materials)
        {
            _useDetailedTorsors = useDetailedTorsors;
        }

        /// <summary>
        /// Get the onscreen description.
        /// </summary>
        public override string Description
        {
            get
            {
                return RvtDwgAddon.Properties.Resources.ChangeInfo_JointDesignOptionsChange;
            }
        }

        /// <summary>
        /// Serialize the change data.
        /// </summary>
        /// <param name="ms"></param>
        internal override void SaveTo(MemoryStream ms)
        {
            // The base fields come first, followed by this single four-byte value; SetFrom must
            // read them in the same order.
            base.SaveTo(ms);
            ms.Write(BitConverter.GetBytes(_useDetailedTorsors), 0, 4);
        }

        /// <summary>
        /// Restore the change data.
        /// nIdx is updated to the end of the written data to continue after this SetFrom a subsequent data reading.
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="nIdx"></param>
        internal override void SetFrom(byte[] buff, ref int nIdx)
        {
            if (buff == null)
                return;

            base.SetFrom(buff, ref nIdx);
            // Reads exactly four bytes, matching the BitConverter.GetBytes(int) written by SaveTo.
            _useDetailedTorsors = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // The base Execute result is discarded; only the torsor update decides success.
            base.Execute(doc);

            // Only the first target id is used; Guid.Empty is passed when the target list is
            // empty.
            return ChangesFromRvtImpl.ChangeUseDetailedTorsorsImpl(doc, TargetSteelElementIds.FirstOrDefault(), _useDetailedTorsors);
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // Reported as a notify, not a hard change, so the targets are flagged without forcing
            // a hard regeneration.
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kNotify);
        }
    }
}
