using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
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
    /// Change of a joint design parameter.
    /// </summary>
    internal class ChangeInfo_JointDesignParameterChange : ChangeInfo_JointDesignChange
    {
        /// <summary>
        /// Stays null when the change is built without a filer; SaveTo then writes a four-byte zero
        /// in its place.
        /// </summary>
        private IFiler _jointDesignFiler = null;
        /// <summary>
        /// Written as a four-byte byte count followed by UTF-16 bytes, so it must never be null
        /// when saving.
        /// </summary>
        private string _moduleNormId = "";

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_JointDesignParameterChange()
            : base(SteelElementChangeType.kJointDesignParameterChanged)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="moduleNormId"></param>
        /// <param name="jointDesignFiler"></param>
        /// <param name="materials"></param>
        public ChangeInfo_JointDesignParameterChange(Guid targetSteelElementId, string moduleNormId, IFiler jointDesignFiler, ICollection<ElementId> materials) :
            base(SteelElementChangeType.kJointDesignParameterChanged, targetSteelElementId, materials)
        {
            _moduleNormId = moduleNormId;
            _jointDesignFiler = jointDesignFiler;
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
            // The base fields are written first, and SetFrom reads them first, so this order must
            // match SetFrom exactly.
            base.SaveTo(ms);
            // Encoding.Unicode uses two bytes per character, so "AB" becomes 4 bytes and the
            // record takes 4 + 4 = 8 bytes.
            byte[] bufferModuleNormId = Encoding.Unicode.GetBytes(_moduleNormId);
            ms.Write(BitConverter.GetBytes(bufferModuleNormId.Count()), 0, 4);
            ms.Write(bufferModuleNormId, 0, bufferModuleNormId.Count());

            // The filer is written to a scratch stream so that only the bytes actually written, up
            // to Position, are copied. GetBuffer can return a larger backing array.
            MemoryStream msAux = new MemoryStream();
            // With no filer, a four-byte zero is written in its place.
            if (_jointDesignFiler != null)
                SteelModelUtilities.SaveTo(_jointDesignFiler, msAux);
            else
                msAux.Write(BitConverter.GetBytes(0), 0, 4);

            ms.Write(msAux.GetBuffer(), 0, (int)msAux.Position);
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

            // Must stay in step with SaveTo: base fields, then the name length and bytes, then the
            // filer.
            base.SetFrom(buff, ref nIdx);
            // The length is in bytes, not characters, matching the count written by SaveTo.
            int length = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _moduleNormId = Encoding.Unicode.GetString(buff, nIdx, length);
            nIdx += length;
            // DeserializeFiler advances nIdx past the filer block, so later readers start after
            // it.
            _jointDesignFiler = SteelModelUtilities.DeserializeFiler(buff, ref nIdx);

            return;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // The base Execute runs first and its result is ignored; only the parameter change
            // decides the return value.
            base.Execute(doc);

            // Only the first target id is used; FirstOrDefault gives Guid.Empty when there are no
            // targets.
            return ChangesFromRvtImpl.ChangeJointDesignParameterImpl(doc, TargetSteelElementIds.FirstOrDefault(), _jointDesignFiler, _moduleNormId);
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // A hard change marks the targets for full regeneration, unlike the notify reason used
            // for module and torsor changes.
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kHardChange);
        }
    }
}
