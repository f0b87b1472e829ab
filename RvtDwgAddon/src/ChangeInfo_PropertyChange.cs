using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Worksharing;
using System;
using System.IO;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of a parameter value.
    /// </summary>
    internal class ChangeInfo_PropertyChange : ChangeInfo_BasicChange
    {
        private ElementId _parameterId = ElementId.InvalidElementId;
        /// <summary>
        /// Owned by this change and disposed in Dispose.
        /// </summary>
        private ParameterValue _parameterValue = null;
        private bool disposedValue;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_PropertyChange()
            : base(SteelElementChangeType.kPropChanged, null)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="parameterId"></param>
        /// <param name="parameterValue"></param>
        public ChangeInfo_PropertyChange(Guid targetSteelElementId, ElementId parameterId, ParameterValue parameterValue) :
            base(SteelElementChangeType.kPropChanged, targetSteelElementId)
        {
            _parameterId = parameterId;
            _parameterValue = parameterValue;
        }

        /// <summary>
        /// Parameter
        /// </summary>
        internal ElementId ParameterId
        {
            get
            {
                return _parameterId;
            }
        }
        /// <summary>
        /// Parameter
        /// </summary>
        internal ParameterValue ParameterValue
        {
            get
            {
                return _parameterValue;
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
            // The parameter id is stored as its four-byte IntegerValue.
            ms.Write(BitConverter.GetBytes(_parameterId.IntegerValue), 0, 4);

            // The initial capacity of 10 only sizes the buffer at the start; the stream grows as
            // needed, and only the bytes up to Position are copied.
            MemoryStream msProfile = new MemoryStream(10);
            SteelModelUtilities.SaveTo(_parameterValue, msProfile);
            ms.Write(msProfile.GetBuffer(), 0, (int)msProfile.Position);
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
            // The four-byte id comes before the value, matching the write order in SaveTo.
            int parAddInt = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _parameterId = new ElementId(parAddInt);

            // Advances nIdx past the serialized value.
            _parameterValue = SteelModelUtilities.DeserializeParamValue(buff, ref nIdx);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // Replay does nothing for this change and always reports false, although ReportChanges
            // still flags the targets.
            return false;
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        /// <param name="rc"></param>
        internal override void ReportChanges(RegenClosure rc)
        {
            // The targets are flagged as a hard change even though Execute applies nothing.
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kHardChange);
        }

        /// <summary>
        /// The parameter value is disposed only on an explicit Dispose; the reference is cleared in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_parameterValue != null)
                        _parameterValue.Dispose();
                }

                _parameterValue = null;
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
