/*
 * Records a joint creation as a replayable change holding a joint name, a filer of joint settings,
 * a map of input element ids to points, and an element id. SaveTo writes these after the base data
 * in a fixed order, and SetFrom reads them back in the same order while advancing nIdx, so the two
 * methods must change together. Execute hands the fields to ChangesFromRvtImpl.CreateJoint, and
 * ReportChanges marks the input ids for regeneration.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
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
    /// Creation of a joint.
    /// </summary>
    internal class ChangeInfo_CreateJoint : ChangeInfo_BasicChange
    {
        private string _jointName = "";
        private IFiler _jointFiler = null;
        /// <summary>
        /// Stays null after the parameterless constructor, so it must be filled by SetFrom or the
        /// full constructor before SaveTo or ReportChanges runs.
        /// </summary>
        private Dictionary<Guid, Point3d> _jointInputInformation = null;
        private ElementId _schId = ElementId.InvalidElementId;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_CreateJoint()
            : base(SteelElementChangeType.kCreateJoint, null)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="jointName"></param>
        /// <param name="jointFiler"></param>
        /// <param name="jointInputInformation"></param>
        /// <param name="schId"></param>
        public ChangeInfo_CreateJoint(Guid targetSteelElementId, string jointName, IFiler jointFiler, Dictionary<Guid, Point3d> jointInputInformation, ElementId schId) :
            base(SteelElementChangeType.kCreateJoint, targetSteelElementId)
        {
            _jointName = jointName;
            _jointFiler = jointFiler;
            _jointInputInformation = jointInputInformation;
            _schId = schId;
        }

        /// <summary>
        /// Get the onscreen description.
        /// </summary>
        public override string Description
        {
            get
            {
                return RvtDwgAddon.Properties.Resources.ChangeInfo_CreateJoint;
            }
        }

        /// <summary>
        /// Serialize the change data.
        /// </summary>
        /// <param name="ms"></param>
        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            // The prefix is a byte count, not a character count: UTF-16 makes "ab" 4 bytes, so 4
            // is written and SetFrom reads 4 bytes back.
            byte[] bufferModuleNormId = Encoding.Unicode.GetBytes(_jointName);
            ms.Write(BitConverter.GetBytes(bufferModuleNormId.Count()), 0, 4);
            ms.Write(bufferModuleNormId, 0, bufferModuleNormId.Count());

            // The filer is written to a scratch stream and only Position bytes are copied, because
            // GetBuffer can return a buffer longer than the data written.
            MemoryStream msAux = new MemoryStream();
            if (_jointFiler != null)
                SteelModelUtilities.SaveTo(_jointFiler, msAux);
            else
            {
                // A null filer is saved as an empty MemoryFiler so that SetFrom can always read a
                // filer block at this point.
                IFiler filer = new MemoryFiler();
                SteelModelUtilities.SaveTo(filer, msAux);
            }

            ms.Write(msAux.GetBuffer(), 0, (int)msAux.Position);

            // Each entry is a 16-byte Guid followed by its point, written in the dictionary's
            // enumeration order after a 4-byte count.
            ms.Write(BitConverter.GetBytes(_jointInputInformation.Count), 0, 4);
            foreach (var data in _jointInputInformation)
            {
                ms.Write(data.Key.ToByteArray(), 0, 16);
                SteelModelUtilities.SaveTo(data.Value, ms);
            }

            ms.Write(BitConverter.GetBytes(_schId.IntegerValue), 0, 4);
        }

        /// <summary>
        /// Restore the change data.
        /// nIdx is updated to the end of the written data to continue after this SetFrom a subsequent data reading.
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="nIdx"></param>
        internal override void SetFrom(byte[] buff, ref int nIdx)
        {
            // A null buffer leaves both the fields and nIdx unchanged.
            if (buff == null)
                return;

            // The base data was written first, so it must be read first to put nIdx at this
            // class's data.
            base.SetFrom(buff, ref nIdx);
            int length = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _jointName = Encoding.Unicode.GetString(buff, nIdx, length);
            nIdx += length;
            _jointFiler = SteelModelUtilities.DeserializeFiler(buff, ref nIdx);

            _jointInputInformation = new Dictionary<Guid, Point3d>();
            // Each new Guid copies its 16 bytes, so this one buffer can be reused on every loop
            // pass.
            byte[] bIdStp = new byte[16];
            int count = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            for (int iStp = 0; iStp < count; iStp++)
            {
                System.Array.Copy(buff, nIdx, bIdStp, 0, 16);
                nIdx += 16;
                // Add throws on a repeated key, but data written from a dictionary has no repeats.
                _jointInputInformation.Add(new Guid(bIdStp), SteelModelUtilities.DeserializePoint3d(buff, ref nIdx));
            }

            int schInt = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _schId = new ElementId(schInt);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // Only the first target id is used, and Guid.Empty is passed when there is none.
            return ChangesFromRvtImpl.CreateJoint(doc, TargetSteelElementIds.FirstOrDefault(), _schId, _jointName, _jointFiler, _jointInputInformation);
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // These are the input element ids, not the target id.
            rc.AddChangedItems(_jointInputInformation.Keys, RegenInfo.eRegenReason.kHardFeatureChanged);
        }
    }
}
