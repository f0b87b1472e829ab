using Autodesk.Revit.DB;
using RvtDwgAddon.Worksharing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RvtDwgAddon
{
    /// <summary>
    /// A change made in Revit to steel elements, queued until it runs on the steel model. This
    /// base is the deletion of its target elements; the other kinds derive from it.
    /// </summary>
    internal class ChangeInfo_BasicChange : IDisposable
    {
        private HashSet<Guid> _targetSteelElementIds;

        internal ChangeInfo_BasicChange(SteelElementChangeType changeType, HashSet<Guid> targetSteelElementIds)
        {
            ChangeType = changeType;
            _targetSteelElementIds = targetSteelElementIds ?? new HashSet<Guid>();
        }

        internal ChangeInfo_BasicChange(SteelElementChangeType changeType, Guid targetSteelElementId)
            : this(changeType, new HashSet<Guid> { targetSteelElementId })
        {
        }

        internal SteelElementChangeType ChangeType { get; private set; }

        internal HashSet<Guid> TargetSteelElementIds
        {
            get { return _targetSteelElementIds; }
        }

        /// <summary>
        /// Get the onscreen description.
        /// </summary>
        public virtual string Description
        {
            get { return RvtDwgAddon.Properties.Resources.ChangeInfo_ObjectChange; }
        }

        /// <summary>
        /// Serialize the change data: the count of target ids, then each id (16 bytes).
        /// </summary>
        internal virtual void SaveTo(MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(_targetSteelElementIds.Count), 0, 4);
            foreach (Guid uid in _targetSteelElementIds)
                ms.Write(uid.ToByteArray(), 0, 16);
        }

        /// <summary>
        /// Restore the change data; nIdx ends after the data read.
        /// </summary>
        internal virtual void SetFrom(byte[] buff, ref int nIdx)
        {
            if (buff == null)
                return;

            int count = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _targetSteelElementIds = new HashSet<Guid>();
            byte[] bytes = new byte[16];
            for (int i = 0; i < count; ++i)
            {
                Array.Copy(buff, nIdx, bytes, 0, 16);
                nIdx += 16;
                _targetSteelElementIds.Add(new Guid(bytes));
            }
        }

        /// <summary>
        /// A deletion removes the target objects (and what a deleted joint created) from the steel
        /// model; other kinds override this.
        /// </summary>
        internal virtual bool Execute(Document doc)
        {
            if (ChangeType != SteelElementChangeType.kDelete)
                return false;
            SteelModelManager.Instance.AssociatedRvtElementsDeleted(doc, _targetSteelElementIds.ToList());
            return true;
        }

        /// <summary>
        /// Report the required changes to the AS model.
        /// </summary>
        internal virtual void ReportChanges(RegenClosure rc)
        {
            if (ChangeType == SteelElementChangeType.kDelete)
                rc.AddChangedItems(_targetSteelElementIds, RegenInfo.eRegenReason.kErased);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A change of a joint's design (code-check) options; it carries the Revit materials the
    /// design uses, which the steel model must know before the change runs.
    /// </summary>
    internal class ChangeInfo_JointDesignChange : ChangeInfo_BasicChange
    {
        private List<ElementId> _materials = new List<ElementId>();

        internal ChangeInfo_JointDesignChange(SteelElementChangeType changeType)
            : base(changeType, null)
        {
        }

        internal ChangeInfo_JointDesignChange(SteelElementChangeType changeType, Guid targetSteelElementId, ICollection<ElementId> materials)
            : base(changeType, targetSteelElementId)
        {
            if (materials != null)
                _materials = materials.ToList();
        }

        public override string Description
        {
            get { return RvtDwgAddon.Properties.Resources.ChangeInfo_JointDesignOptionsChange; }
        }

        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            ms.Write(BitConverter.GetBytes(_materials.Count), 0, 4);
            foreach (ElementId id in _materials)
                ms.Write(BitConverter.GetBytes(id.IntegerValue), 0, 4);
        }

        internal override void SetFrom(byte[] buff, ref int nIdx)
        {
            if (buff == null)
                return;

            base.SetFrom(buff, ref nIdx);
            int count = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            _materials = new List<ElementId>();
            for (int i = 0; i < count; ++i)
            {
                _materials.Add(new ElementId(BitConverter.ToInt32(buff, nIdx)));
                nIdx += 4;
            }
        }

        /// <summary>
        /// Maps the project's materials to the steel model when the design names any.
        /// </summary>
        internal override bool Execute(Document doc)
        {
            if (_materials.Any())
                SteelModelManager.MapMaterialsToAS(doc, false);
            return true;
        }

        internal override void ReportChanges(RegenClosure rc)
        {
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kNotify);
        }
    }

    /// <summary>
    /// The type or the input elements of a standard joint changed.
    /// </summary>
    internal class ChangeInfo_JointTypeOrInputChange : ChangeInfo_BasicChange
    {
        private string _jointName = "";
        private Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> _jointInputInformation =
            new Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d>();
        private ElementId _schId = ElementId.InvalidElementId;
        private Autodesk.AdvanceSteel.ConstructionTypes.IFiler _jointFiler;
        private bool _typeChanged;
        private bool _overrideTypeParams;

        public ChangeInfo_JointTypeOrInputChange()
            : base(SteelElementChangeType.kJointTypeOrInputChanged, null)
        {
        }

        public ChangeInfo_JointTypeOrInputChange(Guid oldSteelElementId, string jointName,
            Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> jointInputInformation, ElementId schId,
            Autodesk.AdvanceSteel.ConstructionTypes.IFiler jointFiler, bool typeChanged, bool overrideTypeParams)
            : base(SteelElementChangeType.kJointTypeOrInputChanged, oldSteelElementId)
        {
            _jointName = jointName ?? "";
            _jointInputInformation = jointInputInformation;
            _schId = schId;
            _jointFiler = jointFiler;
            _typeChanged = typeChanged;
            _overrideTypeParams = overrideTypeParams;
        }

        public override string Description
        {
            get { return RvtDwgAddon.Properties.Resources.ChangeInfo_CreateJoint; }
        }

        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            JointChangeData.SaveTo(ms, _jointName, _jointInputInformation, _schId);
            MemoryStream msAux = new MemoryStream();
            Utils.SteelModelUtilities.SaveTo(_jointFiler ?? new MemoryFiler(), msAux);
            ms.Write(msAux.GetBuffer(), 0, (int)msAux.Position);
            ms.WriteByte((byte)(_typeChanged ? 1 : 0));
            ms.WriteByte((byte)(_overrideTypeParams ? 1 : 0));
        }

        internal override void SetFrom(byte[] buff, ref int nIdx)
        {
            if (buff == null)
                return;

            base.SetFrom(buff, ref nIdx);
            JointChangeData.SetFrom(buff, ref nIdx, out _jointName, out _jointInputInformation, out _schId);
            _jointFiler = Utils.SteelModelUtilities.DeserializeFiler(buff, ref nIdx);
            _typeChanged = buff[nIdx++] != 0;
            _overrideTypeParams = buff[nIdx++] != 0;
        }

        internal override bool Execute(Document doc)
        {
            return ChangesFromRvtImpl.JointTypeOrInputChanged(doc, _schId, _jointName, TargetSteelElementIds.FirstOrDefault(),
                _jointInputInformation, _jointFiler, _typeChanged, _overrideTypeParams);
        }

        internal override void ReportChanges(RegenClosure rc)
        {
            rc.AddChangedItems(_jointInputInformation.Keys, RegenInfo.eRegenReason.kHardFeatureChanged);
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kErased);
        }
    }

    /// <summary>
    /// Creation of a custom (user template) joint: the template's name and file.
    /// </summary>
    internal class ChangeInfo_CreateCustomJoint : ChangeInfo_BasicChange
    {
        protected string _templateName = "";
        protected string _templateFilePath = "";
        protected Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> _jointInputInformation =
            new Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d>();
        protected Autodesk.AdvanceSteel.Geometry.Point3d _origin = new Autodesk.AdvanceSteel.Geometry.Point3d();
        protected ElementId _schId = ElementId.InvalidElementId;

        public ChangeInfo_CreateCustomJoint()
            : this(SteelElementChangeType.kCreateCustomJoint)
        {
        }

        protected ChangeInfo_CreateCustomJoint(SteelElementChangeType changeType)
            : base(changeType, null)
        {
        }

        public ChangeInfo_CreateCustomJoint(Guid targetSteelElementId, string templateName, string templateFilePath,
            Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> jointInputInformation,
            Autodesk.AdvanceSteel.Geometry.Point3d origin, ElementId schId)
            : this(SteelElementChangeType.kCreateCustomJoint, targetSteelElementId, templateName, templateFilePath, jointInputInformation, origin, schId)
        {
        }

        protected ChangeInfo_CreateCustomJoint(SteelElementChangeType changeType, Guid targetSteelElementId, string templateName,
            string templateFilePath, Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> jointInputInformation,
            Autodesk.AdvanceSteel.Geometry.Point3d origin, ElementId schId)
            : base(changeType, targetSteelElementId)
        {
            _templateName = templateName ?? "";
            _templateFilePath = templateFilePath ?? "";
            _jointInputInformation = jointInputInformation;
            _origin = origin;
            _schId = schId;
        }

        public override string Description
        {
            get { return RvtDwgAddon.Properties.Resources.ChangeInfo_CreateJoint; }
        }

        internal override void SaveTo(MemoryStream ms)
        {
            base.SaveTo(ms);
            JointChangeData.SaveTo(ms, _templateName, _jointInputInformation, _schId);
            Utils.SteelModelUtilities.WriteString(_templateFilePath, ms);
            Utils.SteelModelUtilities.SaveTo(_origin, ms);
        }

        internal override void SetFrom(byte[] buff, ref int nIdx)
        {
            if (buff == null)
                return;

            base.SetFrom(buff, ref nIdx);
            JointChangeData.SetFrom(buff, ref nIdx, out _templateName, out _jointInputInformation, out _schId);
            _templateFilePath = Utils.SteelModelUtilities.ReadString(buff, ref nIdx);
            _origin = Utils.SteelModelUtilities.DeserializePoint3d(buff, ref nIdx);
        }

        internal override bool Execute(Document doc)
        {
            return ChangesFromRvtImpl.CreateCustomJoint(doc, TargetSteelElementIds.FirstOrDefault(), _schId,
                _jointInputInformation, _origin, _templateName, _templateFilePath);
        }

        internal override void ReportChanges(RegenClosure rc)
        {
            rc.AddChangedItems(_jointInputInformation.Keys, RegenInfo.eRegenReason.kHardFeatureChanged);
        }
    }

    /// <summary>
    /// The type or the input elements of a custom joint changed.
    /// </summary>
    internal class ChangeInfo_CustomJointTypeOrInputChange : ChangeInfo_CreateCustomJoint
    {
        public ChangeInfo_CustomJointTypeOrInputChange()
            : base(SteelElementChangeType.kCustomJointTypeOrInputChanged)
        {
        }

        public ChangeInfo_CustomJointTypeOrInputChange(Guid oldSteelElementId, string templateName, string templateFilePath,
            Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> jointInputInformation,
            Autodesk.AdvanceSteel.Geometry.Point3d origin, ElementId schId)
            : base(SteelElementChangeType.kCustomJointTypeOrInputChanged, oldSteelElementId, templateName, templateFilePath,
                  jointInputInformation, origin, schId)
        {
        }

        internal override bool Execute(Document doc)
        {
            return ChangesFromRvtImpl.CustomJointTypeOrInputChanged(doc, _schId, TargetSteelElementIds.FirstOrDefault(),
                _jointInputInformation, _origin, _templateName, _templateFilePath);
        }

        internal override void ReportChanges(RegenClosure rc)
        {
            base.ReportChanges(rc);
            rc.AddChangedItems(TargetSteelElementIds, RegenInfo.eRegenReason.kErased);
        }
    }

    /// <summary>
    /// The layout the joint changes share: name, input elements with their points, handler id.
    /// </summary>
    internal static class JointChangeData
    {
        internal static void SaveTo(MemoryStream ms, string name, Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> inputs, ElementId schId)
        {
            Utils.SteelModelUtilities.WriteString(name, ms);
            ms.Write(BitConverter.GetBytes(inputs.Count), 0, 4);
            foreach (var input in inputs)
            {
                ms.Write(input.Key.ToByteArray(), 0, 16);
                Utils.SteelModelUtilities.SaveTo(input.Value, ms);
            }
            ms.Write(BitConverter.GetBytes(schId.IntegerValue), 0, 4);
        }

        internal static void SetFrom(byte[] buff, ref int nIdx, out string name,
            out Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> inputs, out ElementId schId)
        {
            name = Utils.SteelModelUtilities.ReadString(buff, ref nIdx);
            int count = BitConverter.ToInt32(buff, nIdx);
            nIdx += 4;
            inputs = new Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d>();
            byte[] bytes = new byte[16];
            for (int i = 0; i < count; ++i)
            {
                Array.Copy(buff, nIdx, bytes, 0, 16);
                nIdx += 16;
                inputs[new Guid(bytes)] = Utils.SteelModelUtilities.DeserializePoint3d(buff, ref nIdx);
            }
            schId = new ElementId(BitConverter.ToInt32(buff, nIdx));
            nIdx += 4;
        }
    }

    /// <summary>
    /// Creates the empty change of a stored change type, which SetFrom then fills.
    /// </summary>
    internal static class ChangeInfoFactory
    {
        internal static ChangeInfo_BasicChange Create(SteelElementChangeType changeType)
        {
            switch (changeType)
            {
                case SteelElementChangeType.kTransformBy: return new ChangeInfo_Transform();
                case SteelElementChangeType.kPropChanged: return new ChangeInfo_PropertyChange();
                case SteelElementChangeType.kUpdateBeam: return new ChangeInfo_ObjectChange();
                case SteelElementChangeType.kJointDlgChange: return new ChangeInfo_JointDialogChange();
                case SteelElementChangeType.kJointDesignModuleChanged: return new ChangeInfo_JointDesignModuleChange();
                case SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged: return new ChangeInfo_JointDesignModuleUseDetailedTorsorsChange();
                case SteelElementChangeType.kJointDesignParameterChanged: return new ChangeInfo_JointDesignParameterChange();
                case SteelElementChangeType.kJointDesignModuleCheck:
                case SteelElementChangeType.kJointDesignModulePresize:
                case SteelElementChangeType.kJointDesignEffortsChanged: return new ChangeInfo_JointDesignChange(changeType);
                case SteelElementChangeType.kCreateJoint: return new ChangeInfo_CreateJoint();
                case SteelElementChangeType.kCreateCustomJoint: return new ChangeInfo_CreateCustomJoint();
                case SteelElementChangeType.kJointTypeOrInputChanged: return new ChangeInfo_JointTypeOrInputChange();
                case SteelElementChangeType.kCustomJointTypeOrInputChanged: return new ChangeInfo_CustomJointTypeOrInputChange();
                default: return new ChangeInfo_BasicChange(changeType, null);
            }
        }
    }
}
