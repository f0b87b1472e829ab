using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Worksharing;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RvtDwgAddon
{
    /// <summary>
    /// Change of joint properties from the joint dialog.
    /// </summary>
    internal class ChangeInfo_JointDialogChange : ChangeInfo_BasicChange
    {
        /// <summary>
        /// This change owns the filer and disposes it in Dispose; callers should not dispose it
        /// themselves.
        /// </summary>
        private IFiler _jointFiler = null;
        private bool disposedValue;

        /// <summary>
        /// Change
        /// </summary>
        public ChangeInfo_JointDialogChange()
            : base(SteelElementChangeType.kJointDlgChange, null)
        {
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="targetSteelElementId"></param>
        /// <param name="jointFiler"></param>       
        public ChangeInfo_JointDialogChange(Guid targetSteelElementId, IFiler jointFiler) :
            base(SteelElementChangeType.kJointDlgChange, targetSteelElementId)
        {
            _jointFiler = jointFiler;
        }

        /// <summary>
        /// Filer
        /// </summary>
        public IFiler JointFiler
        {
            get
            {
                return _jointFiler;
            }
        }

        /// <summary>
        /// Get the onscreen description.
        /// </summary>
        public override string Description
        {
            get
            {
                return RvtDwgAddon.Properties.Resources.ChangeInfo_JointDialogChange;
            }
        }

        /// <summary>
        /// Serialize the change data.
        /// </summary>
        /// <param name="ms"></param>
        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            MemoryStream msAux = new MemoryStream();
            // A missing filer is replaced by an empty MemoryFiler, so a filer block is always
            // written and DeserializeFiler can read it.
            if (_jointFiler != null)
                SteelModelUtilities.SaveTo(_jointFiler, msAux);
            else
            {
                IFiler filer = new MemoryFiler();
                SteelModelUtilities.SaveTo(filer, msAux);
            }

            // Only the bytes up to Position are copied; the rest of GetBuffer is spare capacity.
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

            base.SetFrom(buff, ref nIdx);
            // Advances nIdx past the filer block, leaving it in place for whatever record follows.
            _jointFiler = SteelModelUtilities.DeserializeFiler(buff, ref nIdx);
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal override bool Execute(Document doc)
        {
            // Only the first target receives the dialog properties.
            return ChangesFromRvtImpl.SetJointPropertiesImpl(doc, TargetSteelElementIds.FirstOrDefault(), _jointFiler);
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
        /// The filer is disposed only when disposing is true. The field is always cleared, and
        /// disposedValue makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_jointFiler != null)
                        _jointFiler.Dispose();
                }

                _jointFiler = null;
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
