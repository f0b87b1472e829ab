using Autodesk.Revit.DB;
using RvtDwgAddon.FamilyProfile;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Worksharing;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of a structural object.
    /// </summary>
    internal class ChangeInfo_ObjectChange : ChangeInfo_BasicChange
    {
        /// <summary>
        /// The concrete subtype is picked from ObjectType on read, so SaveTo writes the type before
        /// the payload.
        /// </summary>
        private ObjectData _objectData = null;
        private bool disposedValue;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_ObjectChange()
            : base(SteelElementChangeType.kUpdateBeam, null)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="objectData"></param>
        public ChangeInfo_ObjectChange(Guid targetSteelElementId, ObjectData objectData) :
            base(SteelElementChangeType.kUpdateBeam, targetSteelElementId)
        {
            _objectData = objectData;
        }

        /// <summary>
        /// Object data
        /// </summary>
        internal ObjectData ObjData
        {
            get
            {
                return _objectData;
            }
        }

        /// <summary>
        /// Get the onscreen description.
        /// </summary>
        public override string Description
        {
            get
            {
                return RvtDwgAddon.Properties.Resources.ChangeInfo_ObjectChange;
            }
        }

        /// <summary>
        /// Serialize the change data.
        /// </summary>
        /// <param name="ms"></param>
        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            // The type tag must come before the data, because SetFrom uses it to choose which
            // ObjectData subclass to create.
            ms.Write(BitConverter.GetBytes((int)_objectData.ObjectType), 0, 4);

            byte[] data = null;
            // ObjectData allocates and fills the array itself; its whole length is appended with
            // no length prefix, so its SetFrom must know where it ends.
            _objectData.SaveTo(ref data);
            ms.Write(data, 0, data.Count());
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
            var objType = (ObjectData.StructuralObjectType)BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;

            // Continuous footings share BeamData with beams; slabs, walls and plates share
            // PlanarObjectData.
            if (objType == ObjectData.StructuralObjectType.Beam || objType == ObjectData.StructuralObjectType.ConcreteBeam ||
                objType == ObjectData.StructuralObjectType.FootingContinuous)
                _objectData = new BeamData();
            else if (objType == ObjectData.StructuralObjectType.FootingIsolated)
                _objectData = new FootingIsolatedData();
            else if (objType == ObjectData.StructuralObjectType.Slab || objType == ObjectData.StructuralObjectType.Wall ||
                objType == ObjectData.StructuralObjectType.Plate)
                _objectData = new PlanarObjectData();

            // If the type matches none of the branches above, _objectData is still unset here.
            _objectData.ObjectType = objType;
            _objectData.SetFrom(buff, ref nIdx);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // Only the first target id is applied.
            return ChangesFromRvtImpl.UpdateFromImpl(doc, TargetSteelElementIds.FirstOrDefault(), _objectData);
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kHardChange);
        }

        /// <summary>
        /// The owned ObjectData is disposed only on an explicit Dispose; the reference is cleared
        /// either way, and the flag stops a second dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_objectData != null)
                        _objectData.Dispose();
                }

                _objectData = null;
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
