/*
 * Holds the per-document state that ties one Revit document to its steel database and link data,
 * and answers questions about steel changes that are still pending. The constructor builds the
 * change trackers, the task queue, undo info, redraw helper and material defaults once, and
 * callers reach them through properties. A parent-element cache keyed by steel object GUID is
 * filled and read by callers and cleared as a whole. The query methods check, in order, unexecuted
 * queued tasks, pending undo tasks and the current Revit changes, so that values or transforms not
 * yet applied to the model can still be reported.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Utils;
using System;
using System.Collections.Generic;

namespace RvtDwgAddon
{
    /// <summary>
    /// Helper class where to store info about the attachement
    /// </summary>
    internal class SteelAttDocument
    {        
        /// <summary>
        /// Both caches share the same GUID key and are written together by
        /// AddPartialAndTotalParentsToCache, so an entry present in one is normally present in the
        /// other.
        /// </summary>
        private Dictionary<Guid, IList<ElementId>> _totalParentsCache = new Dictionary<Guid, IList<ElementId>>();
        private Dictionary<Guid, IList<ElementId>> _partialParentsCache = new Dictionary<Guid, IList<ElementId>>();                               

        private ChangesFromRvt _changesFromRvt;        
        private RvtExtLink _rvtExtLink;
        private Tasks.TasksQueue _tasksQueue;

        private RedrawRvtElements _redrawASync;
        private UndoInfo _undoInfo;

        // steel model changes incremental object. Used for redrawing and undo/redo
        private SteelModelChangesIncrement _emci;

        internal SteelAttDocument(Document docRevit)
        {
            RvtDoc = docRevit;
            _changesFromRvt = new ChangesFromRvt(RvtDoc);

            // The debug flag checked here is the same one SteelDwgSettingsManager reads, so the
            // queue type matches its UsingOutOfProcessMechanismForDelayedCalculation value.
            _rvtExtLink = new RvtExtLink_Std(RvtDoc);

            if (ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
            {
                _tasksQueue = new Tasks.TasksQueue(RvtDoc);
            }
            else
            {
                _tasksQueue = new Tasks.TasksQueueOutOfProcess(RvtDoc);
            }

            // UndoInfo receives this instance before _redrawASync, DefProvider and
            // CustomConnectionTemplateUids are assigned, so it must not rely on those members
            // while it is being constructed.
            _undoInfo = new UndoInfo(this);
            
            // An attachment built while a model is being opened is treated as existing; any other
            // construction marks it as newly created.
            if(!SteelModelSyncState.DuringOpen)
            {
                NewlyCreated = true;
            }

            _redrawASync = RedrawRvtElements.Create(RvtDoc);
            DefProvider = new Materials.DefaultsProvider(docRevit);
            CustomConnectionTemplateUids = new List<Guid>();
        }

        /// <summary>
        /// A fresh GUID is made for each instance and is not stored anywhere, so it only identifies
        /// this attachment for the life of the object.
        /// </summary>
        private Guid _runtimeUniqueAttachementId = Guid.NewGuid();
        private SubelementsInfo _si = new SubelementsInfo();

        // drawing management and consistency
        internal Autodesk.AdvanceSteel.DocumentManagement.Document ASDoc { get; set; }

        internal Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase Db { get; set; }

        /// <summary>The steel database objects of this attachment are looked up in.</summary>
        internal object GetHandle()
        {
            // Returns the open steel database typed as object, which is null until Db is assigned.
            return Db;
        }

        // where Revit's steel structure is linked in Advance Steel
        internal string ExtModelId { get; set; }
        internal string ExtModelFilePath { get; set; }

        internal List<Guid> CustomConnectionTemplateUids { get; set; }

        internal Guid RuntimeUniqueAttachementId
        {
            get
            {
                return _runtimeUniqueAttachementId;
            }
        }

        internal Document RvtDoc { get; set; }

        internal Materials.DefaultsProvider DefProvider { get; set; }

        internal Guid ConnectionBeingEditedNow { get; set; }

        // document change managers
        internal ChangesFromRvt RevitChanges
        {
            get { return _changesFromRvt; }
        }

        internal RvtExtLink RevitLink
        {
            get { return _rvtExtLink; }
            set { _rvtExtLink = value; }
        }

        
        // tasks management
        internal Tasks.TasksQueue Tasks
        {
            get { return _tasksQueue; }
            set { _tasksQueue = value; }
        }

        internal RedrawRvtElements RedrawASync
        {
            get { return _redrawASync; }
        }

        internal UndoInfo GetUndoInfo()
        {
            return _undoInfo;
        }

        internal bool NewlyCreated { get; set; }

        internal SteelModelChangesIncrement ModelChanges
        {
            get { return _emci; }
            set { _emci = value; }
        }

        internal SubelementsInfo SubelementsInfo
        {
            get { return _si; }
        }

        internal ExtObjectId GetExtObjectId(ElementId rvtId)
        {
            ExtObjectId result = null;
            if (_rvtExtLink != null)
            {
                Guid extId = SteelElementProperties.GetExternalId(RvtDoc, rvtId);
                if (extId != Guid.Empty)
                {
                    // The steel-side id pairs the element's stored external GUID with this
                    // attachment's model id; an element without a stored GUID (Guid.Empty) yields
                    // null.
                    result = new ExtObjectId() { ExtId = extId, ModelId = this.ExtModelId };
                }
            }
            else
            {
                // The link is only checked for presence here; when it is missing the method
                // asserts and returns null.
                SCAssert.Assert(false, "Revit model extension error: missing links dictionary");
            }
            return result;
        }

        internal void AddPartialAndTotalParentsToCache(Guid uid, IList<ElementId> partialParents, IList<ElementId> totalParents)
        {
            // Existing entries for the same GUID are overwritten, and the given list objects are
            // stored by reference, so later changes to them show up in the cache.
            _partialParentsCache[uid] = partialParents;
            _totalParentsCache[uid] = totalParents;
        }

        /// <summary>
        /// The incoming ref values are ignored; a cache miss yields a new empty list that is not
        /// added to the cache, so each miss returns a separate list.
        /// </summary>
        internal void GetPartialAndTotalParentsFromCache(Guid uid, ref IList<ElementId> partialParents, ref IList<ElementId> totalParents)
        {
            if (!_partialParentsCache.TryGetValue(uid, out partialParents))
            {
                partialParents = new List<ElementId>();
            }
            if (!_totalParentsCache.TryGetValue(uid, out totalParents))
            {
                totalParents = new List<ElementId>();
            }
        }

        internal void ResetPartialAndTotalParentsCaches()
        {
            _totalParentsCache.Clear();
            _partialParentsCache.Clear();
        }

        /// <summary>
        /// Does nothing until Db is set; after purging, any external changes recorded under this
        /// model id are merged back and reset.
        /// </summary>
        internal void PurgeASModel()
        {
            if (Db != null)
            {
                Db.purge();
                ChangesFromExt ext = SteelDwgServices.Instance.Changes;
                if (ext.AnyChanges(ExtModelId))
                {
                    ext.IntegrateAndResetChanges(this);
                }
            }
        }

        #region query for state of transient objects

        /// <summary>
        /// The current Revit changes are asked first; the task queue is asked only when those hold
        /// no value, so a pending current edit takes priority over a queued one.
        /// </summary>
        internal bool HasUiTrickParamValue(Guid asUid, ElementId paramId, out ParameterValue pv)
        {
            bool result = false;
            pv = null;
            if (RevitChanges != null && RevitChanges.HasUiTrickParamValue(asUid, paramId, out pv))
            {
                result = true;
            }
            else if (_tasksQueue.Any())
            {
                result = _tasksQueue.HasParamValueTask(asUid, paramId, out pv);
            }
            return result;
        }

        internal bool HasAnyUiTrickTransform()
        {
            bool result = false;
            if (RevitChanges != null && RevitChanges.HasAnyUiTrickTransform())
            {
                result = true;
            }
            // Only the current changes and the task queue are consulted here; pending undo tasks
            // are not scanned.
            if (result == false && _tasksQueue.Any() && _tasksQueue.HasAnyUiTrickTransformTask())
            {
                result = true;
            }
            return result;
        }
        
        /// <summary>
        /// Composes every pending transform for the object, applying later sources after earlier
        /// ones. Example: an unexecuted queued task gives T1, an undo task gives T2 and the current
        /// changes give T3; the result is T3.Multiply(T2.Multiply(T1)). Returns false and a null
        /// transform when no source has one.
        /// </summary>
        internal bool HasUiTrickTransform(Guid asUid, out Transform trf)
        {
            trf = null;

            // first go through the pending tasks (are post-poned or inserted into the queue)
            var tasksQueue = Tasks;
            if (tasksQueue != null && tasksQueue.Any())
            {
                foreach (var task in tasksQueue.Tasks)
                {
                    // Tasks already executed are skipped because their transforms are already in
                    // the model.
                    if (task.Executed == false)
                    {
                        ChangesFromRvt cfr = task as ChangesFromRvt;
                        if (cfr != null)
                        {
                            Transform trfRes = null;
                            if (cfr.HasUiTrickTransform(asUid, out trfRes))
                            {
                                if (trf is null)
                                {
                                    trf = trfRes;
                                }
                                else
                                {
                                    trf = trfRes.Multiply(trf);
                                }                                
                            }
                        }
                    }
                }
            }

            // Pending undo tasks are folded in after the queue, so their transforms are applied on
            // top of the queued ones.
            var undoTasks = GetUndoInfo().GetPendingTasks();
            foreach (var task in undoTasks)
            {
                ChangesFromRvt cfr = task as ChangesFromRvt;
                if (cfr != null)
                {
                    Transform trfRes = null;
                    if (cfr.HasUiTrickTransform(asUid, out trfRes))
                    {
                        if(trf is null)
                        {
                            trf = trfRes;
                        }
                        else
                        {
                            trf = trfRes.Multiply(trf);
                        }
                    }
                }
            }

            Transform trfleftOver = null;
            // The current, not yet queued changes come last and are applied outermost.
            if (RevitChanges != null && RevitChanges.HasUiTrickTransform(asUid, out trfleftOver))
            {
                if (trf is null)
                {
                    trf = trfleftOver;
                }
                else
                {
                    trf = trfleftOver.Multiply(trf);
                }
            }

            return trf is null ? false : true;
        }

        /// <summary>
        /// Scans only unexecuted ChangesFromRvt tasks in the queue and stops at the first that
        /// lists the id; the current Revit changes are not consulted.
        /// </summary>
        internal bool IsElementCalculating(ElementId id)
        {
            bool result = false;
            var tasksQueue = Tasks;
            if (tasksQueue != null && tasksQueue.Any())
            {
                foreach (var task in tasksQueue.Tasks)
                {
                    if (task.Executed == false)
                    {
                        ChangesFromRvt cfr = task as ChangesFromRvt;
                        if(cfr != null)
                        {
                            if (cfr.GetCalculatingRvtIds().Contains(id))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        public ISet<ElementId> GetAllCalculatingIds()
        {
            ISet<ElementId> result = new HashSet<ElementId>();
            return result;
        }
        #endregion query for state of transient objects
    }
}
