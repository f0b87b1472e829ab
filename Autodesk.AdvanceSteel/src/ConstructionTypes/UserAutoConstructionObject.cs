/*
 * Wraps a native user auto-construction object held in the inherited m_pFilerObject pointer. It
 * forwards status queries, input-object edits and saving to Native calls cast to that type,
 * returning defaults when the pointer is null. InputObjects and CreatedObjects turn stored driver
 * and driven ObjectIds into opened FilerObjects through DatabaseManager. A set of static events is
 * shared by every instance: subscribers receive the database and the ObjectId concerned, and each
 * event can be fired through a protected raise_ method or an internal Joint method. Dispose runs
 * DestroyObject before the base cleanup only when disposing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.DocumentManagement;


namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class UserAutoConstructionObject : AutoConstructionObject, IJoint
    {
        #region public enum GUIDimension
        public enum GUIDimension
        {
            kStandard,
            kBig,
            kCustom
        }
        #endregion

        #region NOT EXPOSED TO .NET API - NodeStatus
        /// <summary>
        /// CheckStatus casts native status values directly onto this enum, so member order fixes
        /// the numbers: NodeUnknownStatus is 0 and eCalculationComplete is 4.
        /// </summary>
        public enum NodeStatus
        {
            NodeUnknownStatus,                              // Status was not yet verified
            NodeWithoutConnection,                          // Node without connection. Eg: only 1 member into this node
            NodeSupported,                                  // Node can generate standard connection
            NodeNotSupported,                               // Node is not supported by any joint dlg
            eCalculationComplete
        }
        #endregion

        #region NOT EXPOSED TO .NET API - Type
        public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
        {
            return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kUserAutoConstructionObject;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
        {
            if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kUserAutoConstructionObject)
                return true;

            else
                return base.IsKindOf(objType);
        }
        #endregion

        #region NOT EXPOSED TO .NET API - Constructors
        /// <summary>
        /// Both public constructors delegate to the four-argument constructor with null as the last
        /// argument; this one keeps the filer, and the next one passes null for it as well.
        /// </summary>
        public UserAutoConstructionObject(string ruleName, Dictionary<FilerObject, Point3d> inputDrivers,
                                          IFiler pFiler)
                                          : this(ruleName, inputDrivers, pFiler, null)
        {
        }

        public UserAutoConstructionObject(string ruleName, Dictionary<FilerObject, Point3d> inputDrivers)
                                          : this(ruleName, inputDrivers, null, null)
        {
        }
        #endregion

        #region NOT EXPOSED TO .NET API - UserAutoConstructionObject(ASObjectsAPI.FilerObject *pTrueObj)
        /// <summary>
        /// Wraps an existing native object and starts both dialog handle fields at null. If that
        /// initialisation throws, base.Dispose(true) runs before the exception is rethrown.
        /// </summary>
        internal unsafe UserAutoConstructionObject(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
        {
            try
            {
                m_pJointDlgHandler = null;
                m_pSMJointDlgHandler = null;
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - DetectNode
        public unsafe int DetectNode()
        {
            int nNode = 0;

            if (m_pFilerObject != null)
                nNode = Native.DetectNode((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject);

            return nNode;
        }
        #endregion

        #region NOT EXPOSED TO .NET API - OutputReportId
        public unsafe void SetOutputReportId(int nId)
        {
            if (m_pFilerObject != null)
                Native.SetOutputReportId((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject, nId);
        }
        #endregion

        #region NOT EXPOSED TO .NET API - ApprovalStatus
        /// <summary>
        /// The native status is converted to int and then cast to
        /// ConstructionElement.eApprovalStatus; without a native object the result is the cast of
        /// 0.
        /// </summary>
        public unsafe ConstructionElement.eApprovalStatus ApprovalStatus
        {
            get
            {
                int eStatus = 0;

                if (m_pFilerObject != null)
                    eStatus = (int)Native.GetApprovalStatus((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject);

                return (ConstructionElement.eApprovalStatus)eStatus;
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - UseDetailedTorsors
        public unsafe bool UseDetailedTorsors
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool bIsDetailed = false;

                if (m_pFilerObject != null)
                    bIsDetailed = Native.GetUseDetailedTorsors((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject);

                return bIsDetailed;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (m_pFilerObject != null)
                    Native.SetUseDetailedTorsors((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject, value);
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - CheckStatus
        /// <summary>
        /// Example: a native status of 2 becomes NodeSupported. With no native object the getter
        /// yields 0, NodeUnknownStatus, which looks the same as a native unknown status.
        /// </summary>
        public unsafe UserAutoConstructionObject.NodeStatus CheckStatus
        {
            get
            {
                int eStatus = 0;

                if (m_pFilerObject != null)
                    eStatus = (int)Native.CheckStatus((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject);

                return (UserAutoConstructionObject.NodeStatus)eStatus;
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - UpdateDrivenConstruction()
        /// <summary>
        /// Calls the native update through the PassiveConstructionObject view of the pointer, then
        /// the global UpdateDependencies. Dependencies are updated only after this object's driven
        /// construction, and neither call runs without a native object.
        /// </summary>
        public virtual unsafe void UpdateDrivenConstruction()
        {
            if (m_pFilerObject != null)
            {
                Native.UpdateDrivenConstruction((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject);
                Native.UpdateDependencies();
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - Id
        /// <summary>
        /// Returns GetObjectId() on every read; nothing is cached.
        /// </summary>
        public virtual Autodesk.AdvanceSteel.CADLink.Database.ObjectId Id
        {
            get
            {
                return this.GetObjectId();
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - InputObjects
        /// <summary>
        /// Builds a fresh list on every read by opening each driver ObjectId through
        /// DatabaseManager.Open, in the order Drivers yields them. Whatever Open returns for an id
        /// is added as is, and the caller gets newly opened objects each time.
        /// </summary>
        public virtual IEnumerable<FilerObject> InputObjects
        {
            get
            {
                IEnumerable<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> driversId = Drivers;
                List<Autodesk.AdvanceSteel.CADAccess.FilerObject> drivers = new List<Autodesk.AdvanceSteel.CADAccess.FilerObject>();
                foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in driversId)
                {
                    Autodesk.AdvanceSteel.CADAccess.FilerObject driver = DatabaseManager.Open(id);
                    drivers.Add(driver);
                }
                return drivers;
            }
        }
        #endregion

        #region NOT EXPOSED TO .NET API - CreatedObjects
        /// <summary>
        /// Same pattern as InputObjects, but over the driven ids taken from base.Drivens.
        /// </summary>
        public virtual IEnumerable<FilerObject> CreatedObjects
        {
            get
            {
                IEnumerable<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> drivensId = base.Drivens;
                List<Autodesk.AdvanceSteel.CADAccess.FilerObject> drivens = new List<Autodesk.AdvanceSteel.CADAccess.FilerObject>();
                foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in drivensId)
                {
                    Autodesk.AdvanceSteel.CADAccess.FilerObject driven = DatabaseManager.Open(id);
                    drivens.Add(driven);
                }
                return drivens;
            }
        }
        #endregion

        #region SetInputObject_OutputObject

        /// <summary>
        /// Replaces the native inputs with the given objects, each paired with the group id at the
        /// same position. If the two sequences differ in length, nothing changes. Both sequences
        /// are enumerated twice (Count, then foreach), so they must yield the same items each time.
        /// </summary>
        public virtual unsafe void SetInputObjects(IEnumerable<FilerObject> objects, IEnumerable<int> groupIds)
        {
            if (m_pFilerObject != null) 
            {
                int count = objects.Count();

                if (count != groupIds.Count()) 
                    return;

                // The arrays are filled from the end, so the first enumerated item lands at index
                // count-1. Example: objects A,B,C with ids 1,2,3 give the arrays C,B,A and 3,2,1,
                // and the loop below adds (C,3), (B,2), (A,1). The pairs stay matched, but the
                // native order is reversed.
                int i = count - 1;

                FilerObject[] inputObjects = new FilerObject[count];
                foreach (FilerObject inputObjInstance in objects)
                {
                    inputObjects[i] = inputObjInstance;
                    i--;
                }

                int[] inputGroupIds = new int[count];
                // Reset for the second reversed fill so each id lands at the same index as its
                // object.
                i = count - 1;
                foreach (int groupId in groupIds)
                {
                    inputGroupIds[i] = groupId;
                    i--;
                }

                ASObjectsAPI.UserAutoConstructionObject* pWorkedFilerObject = (ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject;
                // Clearing happens before any add, so an empty input leaves no inputs at all. A
                // null element makes GetFilerObject throw below, leaving only the pairs added
                // before it.
                Native.ClearInputObjects(pWorkedFilerObject);

                for (i = 0; i < count; i++)
                {
                    Native.AddInputObject(pWorkedFilerObject, inputObjects[i].GetFilerObject(), inputGroupIds[i]);
                }
            }
        }

        #endregion

        #region NOT EXPOSED TO .NET API - SaveData
        public virtual unsafe void SaveData()
        {
            if (m_pFilerObject != null)
                Native.SaveData((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject);
        }
        #endregion

        #region NOT EXPOSED TO .NET API - Save()
        /// <summary>
        /// Wraps the native save result in a new Filer; returns null, not an empty filer, when no
        /// native object is attached.
        /// </summary>
        public virtual unsafe IFiler Save()
        {
            Filer filer = null;

            if (m_pFilerObject != null)
            {
                filer = new Filer(Native.Save((ASObjectsAPI.UserAutoConstructionObject*)m_pFilerObject));
            }

            return filer;
        }
        #endregion

        #region NOT EXPOSED TO .NET API - Events
        #region BeginUpdateEvent
        /// <summary>
        /// Shared signature for all the static events below: the database and the ObjectId of the
        /// object concerned.
        /// </summary>
        public delegate void UpdatedEvent(OpenDatabase db, ObjectId id);

        /// <summary>
        /// Static, so handlers receive BeginUpdate raised for every instance and must tell objects
        /// apart by the id argument.
        /// </summary>
        private static UpdatedEvent BeginUpdateEvent;

        public static event UpdatedEvent BeginUpdate
        {
            // Synchronized on a static accessor locks on the type, so concurrent add and remove
            // calls on these events run one at a time and no handler is lost.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                BeginUpdateEvent = (UpdatedEvent)System.Delegate.Combine(BeginUpdateEvent, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                BeginUpdateEvent = (UpdatedEvent)System.Delegate.Remove(BeginUpdateEvent, value);
            }
        }

        /// <summary>
        /// raise_BeginUpdate and JointBeginUpdate fire the same delegate: one is reachable from
        /// derived classes, the other from within the assembly. With no handlers, nothing is
        /// called.
        /// </summary>
        protected static void raise_BeginUpdate(OpenDatabase db, ObjectId id)
        {
            if (BeginUpdateEvent != null)
                BeginUpdateEvent(db, id);
        }

        internal static void JointBeginUpdate(OpenDatabase db, ObjectId id)
        {
            if (BeginUpdateEvent != null)
                BeginUpdateEvent(db, id);
        }
        #endregion BeginUpdateEvent

        #region UpdatedEvent
        /// <summary>
        /// Same static, shared-subscriber pattern as BeginUpdate; each event below repeats it with
        /// its own field.
        /// </summary>
        private static UpdatedEvent UpdatedEventHandler;

        public static event UpdatedEvent Updated
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                UpdatedEventHandler = (UpdatedEvent)System.Delegate.Combine(UpdatedEventHandler, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                UpdatedEventHandler = (UpdatedEvent)System.Delegate.Remove(UpdatedEventHandler, value);
            }
        }

        protected static void raise_Updated(OpenDatabase db, ObjectId id)
        {
            if (UpdatedEventHandler != null)
            {
                UpdatedEventHandler(db, id);
            }
        }

        internal static void JointUpdated(OpenDatabase db, ObjectId id)
        {
            if (UpdatedEventHandler != null)
                UpdatedEventHandler(db, id);
        }
        #endregion UpdatedEvent

        #region UpdateFailed
        /// <summary>
        /// Handlers run in subscription order. If one throws, the exception reaches whoever raised
        /// the event, and later handlers are not called.
        /// </summary>
        private static UpdatedEvent UpdateFailedEvent;

        public static event UpdatedEvent UpdateFailed
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                UpdateFailedEvent = (UpdatedEvent)System.Delegate.Combine(UpdateFailedEvent, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                UpdateFailedEvent = (UpdatedEvent)System.Delegate.Remove(UpdateFailedEvent, value);
            }
        }

        protected static void raise_UpdateFailed(OpenDatabase db, ObjectId id)
        {
            if (UpdateFailedEvent != null)
            {
                UpdateFailedEvent(db, id);
            }
        }

        internal static void JointUpdateFailed(OpenDatabase db, ObjectId id)
        {
            if (UpdateFailedEvent != null)
                UpdateFailedEvent(db, id);
        }
        #endregion UpdateFailedEvent

        #region QueryFinished
        /// <summary>
        /// QueryFinished and QueryFailed keep separate handler lists, so subscribing to one does
        /// not deliver the other.
        /// </summary>
        private static UpdatedEvent QueryFinishedEvent;

        public static event UpdatedEvent QueryFinished
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                QueryFinishedEvent = (UpdatedEvent)System.Delegate.Combine(QueryFinishedEvent, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                QueryFinishedEvent = (UpdatedEvent)System.Delegate.Remove(QueryFinishedEvent, value);
            }
        }

        protected static void raise_QueryFinished(OpenDatabase db, ObjectId id)
        {
            if (QueryFinishedEvent != null)
            {
                QueryFinishedEvent(db, id);
            }
        }

        internal static void JointQueryFinished(OpenDatabase db, ObjectId id)
        {
            if (QueryFinishedEvent != null)
                QueryFinishedEvent(db, id);
        }
        #endregion QueryFinishedEvent

        #region QueryFailed
        private static UpdatedEvent QueryFailedEvent;

        public static event UpdatedEvent QueryFailed
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                QueryFailedEvent = (UpdatedEvent)System.Delegate.Combine(QueryFailedEvent, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                QueryFailedEvent = (UpdatedEvent)System.Delegate.Remove(QueryFailedEvent, value);
            }
        }

        protected static void raise_QueryFailed(OpenDatabase db, ObjectId id)
        {
            if (QueryFailedEvent != null)
            {
                QueryFailedEvent(db, id);
            }
        }

        internal static void JointQueryFailed(OpenDatabase db, ObjectId id)
        {
            if (QueryFailedEvent != null)
                QueryFailedEvent(db, id);
        }
        #endregion QueryFailedEvent

        #region DesignParametersUpdated
        /// <summary>
        /// Like the others, its handlers run synchronously on the thread that raises it.
        /// </summary>
        private static UpdatedEvent DesignParametersUpdatedEvent;

        public static event UpdatedEvent DesignParametersUpdated
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                DesignParametersUpdatedEvent = (UpdatedEvent)System.Delegate.Combine(DesignParametersUpdatedEvent, value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                DesignParametersUpdatedEvent = (UpdatedEvent)System.Delegate.Remove(DesignParametersUpdatedEvent, value);
            }
        }

        protected static void raise_DesignParametersUpdated(OpenDatabase db, ObjectId id)
        {
            if (DesignParametersUpdatedEvent != null)
            {
                DesignParametersUpdatedEvent(db, id);
            }
        }

        internal static void JointDesignParametersUpdated(OpenDatabase db, ObjectId id)
        {
            if (DesignParametersUpdatedEvent != null)
                DesignParametersUpdatedEvent(db, id);
        }
        #endregion DesignParametersUpdatedEvent
        #endregion



        /// <summary>
        /// Read-only: returns the native flag, or false when no native object is attached.
        /// </summary>
        public unsafe bool UpdateWhenDriverFeatChanged
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool updateDriversFeatureChanged = false;
                ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
                if (pTrueObj != null)
                {
                    updateDriversFeatureChanged = Native.GetUpdateWhenDriverFeatChanged((ASObjectsAPI.UserAutoConstructionObject*)pTrueObj);
                }
                return updateDriversFeatureChanged;
            }
        }

        #region visitor

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_UserAutoConstructionObject(this);
        }

        #endregion // visitor

        #region Fields
        /// <summary>
        /// Dialog handle pointers that the code shown assigns only null, in the pointer
        /// constructor.
        /// </summary>
        private unsafe ATL.JointDialogHandle* m_pJointDlgHandler;
        private unsafe ATL.SteelModelJointDialogHandle* m_pSMJointDlgHandler;

        #endregion //Fields

        #region Methods

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // DestroyObject runs first, and the finally guarantees base.Dispose(true) even if it
            // throws. The return keeps the base from also running Dispose(false).
            if (disposing) {
                try {
                    this.DestroyObject();
                }
                finally {
                    base.Dispose(true);
                }
                return;
            }
            // Without disposing, only the base cleanup runs and DestroyObject is skipped.
            base.Dispose(false);
        }
        #endregion Methods
    }
}
