using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.CADAccess
{
    /// <summary>
    /// Base of every steel object: holds the kernel object in m_pFilerObject. A wrapper made with
    /// the default constructor is detached until a derived constructor creates its kernel object.
    /// </summary>
    public abstract class FilerObject : IDisposable
    {
        /// <summary>
        /// The numbers cross to the kernel unchanged (ASObjectsAPI.FilerObject.eObjectType).
        /// </summary>
        public enum eObjectType
        {
            kActConstructionElem,
            kAnchorPattern,
            kAssemblyObj,
            kAtomicElem,
            kAttribute,
            kAttributeDefinition,
            kAutoConstructionObject,
            kBeam,
            kBeamFeatEdge,
            kBeamGrp,
            kBeamMultiContourNotch,
            kBeamNotch,
            kBeamNotch2Ortho,
            kBeamNotchEx,
            kBeamShortening,
            kBeamTapered,
            kBendingLine,
            kBentBeam,
            kBentBeamBase,
            kBoltPattern,
            kBuildingStructureItem,
            kBuildingStructureManager,
            kBuildingStructureManagerListObject,
            kBuildingStructureObject,
            kBuildingStructureTreeObject,
            kCamera,
            kCircleScrewBoltPattern,
            kColumnObj,
            kCompoundBaseConstructionObject,
            kCompoundBeam,
            kCompoundConstructionObject,
            kCompoundStraightBeam,
            kConcreteBeam,
            kConcreteBentBeam,
            kConnection,
            kConnectionConstructionObject,
            kConnectionFeature,
            kConnectionHoleBeam,
            kConnectionHoleFeature,
            kConnectionHolePlate,
            kConnectionJDObject,
            kConnector,
            kConstructionElem,
            kCountableScrewBoltPattern,
            kDimensionRecord,
            kDimensionRecordGroup,
            kDynamicProfileItem,
            kExternalConElement,
            kFeature,
            kFeatureNode,
            kFeatureObject,
            kFeatureSet,
            kFinitRectScrewBoltPattern,
            kFittingGrp,
            kFoldedPlate,
            kFootingIsolated,
            kGenObj,
            kGrating,
            kGrid,
            kGrid1D,
            kGridCircle,
            kGroup,
            kHeightReference,
            kInfinitMidScrewBoltPattern,
            kInfinitRectScrewBoltPattern,
            kLevelObject,
            kMainAlias,
            kMarkText,
            kMarkTextGroup,
            kMasterModelObject,
            kModelViewObject,
            kModelledCopy,
            kNode,
            kObjectsGroup,
            kObjectsQuery,
            kParametricRootGroup,
            kPart,
            kPassiveConstructionObject,
            kPlate,
            kPlateBase,
            kPlateContourNotch,
            kPlateFeat,
            kPlateFeatContour,
            kPlateFeatEdge,
            kPlateFeatHole,
            kPlateFeatHoleDiam,
            kPlateFeatShortening,
            kPlateFeatVertFillet,
            kPlateFeatVertex,
            kPlateFeatWeldFillet,
            kPlateFeatWeldPreparation,
            kPlateFold,
            kPlateFoldRelation,
            kPolyBeam,
            kRuleParameterSet,
            kScrewBoltPattern,
            kScrewsGrp,
            kSheetMetalGroup,
            kSingleElementGrp,
            kSlab,
            kSpecialPart,
            kStraightBeam,
            kSurfaceElem,
            kTaperedConstructionObject,
            kTimberBeam,
            kUnfoldedStraightBeam,
            kUserAutoConstructionObject,
            kUserDefinedConnection,
            kUserDefinedConnectionInstance,
            kUserDefinedPoint,
            kUserPointObject,
            kWall,
            kWeldLevel,
            kWeldPattern,
            kWeldStraight,
            kWorkArea,
            kWorkingPlane,
            kUnknown = -1,
            // The names the add-ins use for every atomic element, beam and plate are those kinds.
            kATOMICELEMENT = kAtomicElem, kBeamObj = kBeam, kBeamObject = kBeam, kPlateObj = kPlateBase, kPlateObject = kPlateBase
        }

        public enum eOpenMode
        {
            kNormal
        }

        public enum eContourTypes
        {
        }

        public enum eFilletTypes
        {
            kChamfer
        }

        protected internal unsafe ASObjectsAPI.FilerObject* m_pFilerObject;

        protected unsafe FilerObject(ASObjectsAPI.FilerObject* pTrueObj)
        {
            m_pFilerObject = pTrueObj;
            ObjectsApiEntry.FilerObjectBind(pTrueObj, GetType(), (int)Type());
        }

        protected unsafe FilerObject()
        {
            m_pFilerObject = null;
        }

        unsafe ~FilerObject()
        {
            Dispose(false);
        }

        /// <summary>
        /// Wraps a kernel object in the managed class it was made as; null for a null pointer.
        /// </summary>
        public static unsafe FilerObject GetFilerObject(ASObjectsAPI.FilerObject* pObj)
        {
            if (pObj == null)
                return null;
            Type type = ObjectsApiEntry.FilerObjectManagedType(pObj);
            if (type == null)
                return null;
            Func<IntPtr, FilerObject> create;
            lock (creators)
            {
                if (!creators.TryGetValue(type, out create))
                    creators[type] = create = Creator(type);
            }
            return create((IntPtr)pObj);
        }

        private static readonly Dictionary<Type, Func<IntPtr, FilerObject>> creators = new Dictionary<Type, Func<IntPtr, FilerObject>>();

        /// <summary>
        /// Calls the class's constructor from a kernel pointer (reflection cannot pass a pointer to
        /// it on every runtime, so a small method does).
        /// </summary>
        private static Func<IntPtr, FilerObject> Creator(Type type)
        {
            System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new[] { typeof(ASObjectsAPI.FilerObject*) }, null);
            System.Reflection.Emit.DynamicMethod method = new System.Reflection.Emit.DynamicMethod("New" + type.Name, typeof(FilerObject), new[] { typeof(IntPtr) }, typeof(FilerObject).Module, true);
            System.Reflection.Emit.ILGenerator il = method.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            il.Emit(System.Reflection.Emit.OpCodes.Newobj, ctor);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            return (Func<IntPtr, FilerObject>)method.CreateDelegate(typeof(Func<IntPtr, FilerObject>));
        }

        public static FilerObject GetFilerObject(ObjectId id)
        {
            return DatabaseManager.Open(id);
        }

        /// <summary>
        /// The object with the given handle in the current document's database, or null.
        /// </summary>
        public static FilerObject GetFilerObjectByHandle(string handle)
        {
            using (ObjectId id = new ObjectId(handle))
                return DatabaseManager.Open(id);
        }

        public unsafe ASObjectsAPI.FilerObject* GetFilerObject()
        {
            return m_pFilerObject;
        }

        public abstract eObjectType Type();

        public virtual bool IsKindOf(eObjectType objType)
        {
            return false;
        }

        public virtual void Accept(IVisitor visitor)
        {
            visitor.visit_FilerObject(this);
        }

        public unsafe ObjectId GetObjectId()
        {
            return new ObjectId(ObjectsApiEntry.FilerObjectGetHandle(m_pFilerObject));
        }

        /// <summary>
        /// The handle the object has in its database; empty until it is written to one.
        /// </summary>
        public unsafe string Handle => ObjectsApiEntry.FilerObjectGetHandle(m_pFilerObject);

        public unsafe Guid GetUniqueId()
        {
            return ObjectsApiEntry.FilerObjectGetUniqueId(m_pFilerObject);
        }

        /// <summary>
        /// Adds the object to the current document's database.
        /// </summary>
        public unsafe void WriteToDb()
        {
            ObjectsApiEntry.FilerObjectWriteToDb(m_pFilerObject, Module1.ecz());
        }

        public unsafe void DelFromDb()
        {
            ObjectsApiEntry.FilerObjectDelFromDb(m_pFilerObject);
        }

        /// <summary>
        /// Data other applications attach to the object under their name.
        /// </summary>
        public unsafe byte[] getXData(string appName)
        {
            return ObjectsApiEntry.GetXData(m_pFilerObject, appName);
        }

        public unsafe void setXData(string appName, byte[] data)
        {
            ObjectsApiEntry.SetXData(m_pFilerObject, appName, data);
        }

        /// <summary>
        /// While set, erasing the object leaves the objects around it (its environment) alone.
        /// </summary>
        public unsafe bool SkipEraseEnvironment
        {
            get => ObjectsApiEntry.GetFlag(m_pFilerObject, "SkipEraseEnvironment");
            set => ObjectsApiEntry.SetFlag(m_pFilerObject, "SkipEraseEnvironment", value);
        }

        /// <summary>
        /// The objects this one drives (the links other objects made to it as their driver).
        /// </summary>
        public unsafe IEnumerable<ObjectId> Drivens => ToIds(ObjectsApiEntry.FilerObjectLinks(m_pFilerObject, false));

        /// <summary>
        /// The objects that drive this one.
        /// </summary>
        public unsafe IEnumerable<ObjectId> Drivers => ToIds(ObjectsApiEntry.FilerObjectLinks(m_pFilerObject, true));

        private static List<ObjectId> ToIds(IEnumerable<string> handles)
        {
            List<ObjectId> ids = new List<ObjectId>();
            foreach (string handle in handles)
                ids.Add(new ObjectId(handle));
            return ids;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // An object that is not in a database belongs to its wrapper and goes with it when the
            // wrapper is disposed; the finalizer only lets go of the pointer.
            if (disposing)
                ObjectsApiEntry.FilerObjectRelease(m_pFilerObject);
            m_pFilerObject = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
