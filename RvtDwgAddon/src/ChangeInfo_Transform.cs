using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Worksharing;
using System;
using System.IO;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of an element transform.
    /// </summary>
    internal class ChangeInfo_Transform : ChangeInfo_BasicChange
    {
        /// <summary>
        /// Starts as Transform.Identity; the constructor and setter store copies, so later changes
        /// to the caller's Transform are not picked up.
        /// </summary>
        private Transform _transform = Transform.Identity;
        private bool disposedValue;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_Transform()
            : base(SteelElementChangeType.kTransformBy, null)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="transform"></param>      
        public ChangeInfo_Transform(Guid targetSteelElementId, Transform transform) :
            base(SteelElementChangeType.kTransformBy, targetSteelElementId)
        {
            // Copying keeps this record independent of the caller's Transform, which this class
            // later disposes.
            _transform = new Transform(transform);
        }

        /// <summary>
        /// Transform member supplied through the constructor or explicitly.
        /// </summary>
        public Transform Transform
        {
            set
            {
                // Assigning a new value copies it, and the copy it replaces is not disposed here.
                _transform = new Transform(value);
            }
            get
            {
                return _transform;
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
            // The transform follows the base fields directly, with no length prefix;
            // DeserializeTrf must consume exactly what SaveTo wrote.
            SteelModelUtilities.SaveTo(_transform, ms);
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
            _transform = SteelModelUtilities.DeserializeTrf(buff, ref nIdx);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // Replay does nothing for this change and always reports false.
            return false;
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // The targets are reported for hard regeneration even though Execute applies nothing.
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kHardChange);
        }

        /// <summary>
        /// The owned copy of the transform is disposed only when disposing is true; the field is
        /// nulled afterwards, so the Transform getter returns null once this object is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_transform != null)
                        _transform.Dispose();
                }

                _transform = null;
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
