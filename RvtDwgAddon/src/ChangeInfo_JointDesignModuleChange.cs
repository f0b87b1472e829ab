using Autodesk.Revit.DB;
using RvtDwgAddon.Worksharing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of the joint design module.
    /// </summary>
    internal class ChangeInfo_JointDesignModuleChange : ChangeInfo_JointDesignChange
    {
        /// <summary>
        /// Written as a byte-length-prefixed UTF-16 string; a null value would fail in
        /// Encoding.GetBytes.
        /// </summary>
        private string _jointDesignModuleName;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_JointDesignModuleChange()
            : base(SteelElementChangeType.kJointDesignModuleChanged)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="jointDesignModuleName"></param>
        /// <param name="materials"></param>
        public ChangeInfo_JointDesignModuleChange(Guid targetSteelElementId, string jointDesignModuleName, ICollection<ElementId> materials) :
            base(SteelElementChangeType.kJointDesignModuleChanged, targetSteelElementId, materials)
        {
            _jointDesignModuleName = jointDesignModuleName;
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
            // The base fields come first, then the four-byte byte count, then the name bytes;
            // SetFrom reads them in the same order.
            base.SaveTo(ms);
            // For example, an eight-character name gives 16 bytes, stored as the count 16 followed
            // by those bytes.
            byte[] bufferJointDesignModuleName = Encoding.Unicode.GetBytes(_jointDesignModuleName);
            ms.Write(BitConverter.GetBytes(bufferJointDesignModuleName.Count()), 0, 4);
            ms.Write(bufferJointDesignModuleName, 0, bufferJointDesignModuleName.Count());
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
            // The prefix counts bytes, not characters, so nIdx advances by exactly that amount.
            int length = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _jointDesignModuleName = Encoding.Unicode.GetString(buff, nIdx, length);
            nIdx += length;

            return;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // The base Execute runs first and its result is ignored.
            base.Execute(doc);

            // Only the first target id is used for the module switch.
            return ChangesFromRvtImpl.ChangeJointDesignModuleJointImpl(doc, TargetSteelElementIds.FirstOrDefault(), _jointDesignModuleName);
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // Switching the module only notifies the targets and does not force a hard
            // regeneration.
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kNotify);
        }
    }
}
