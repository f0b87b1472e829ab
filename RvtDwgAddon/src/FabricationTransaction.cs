/*
 * Wraps reads and edits of the fabrication model attached to a Revit document in disposable
 * transaction objects, and tracks them in a static registry keyed by the attached model's
 * ExtModelId. Read transactions may nest on one model, and share a registry entry through a holder
 * counter; a write transaction is rejected whenever any entry for that model already exists.
 * Committing a write transaction commits the document access, collects the recorded changes, runs
 * an optional validator, rebuilds geometry caches and subelement maps between the undo start and
 * end marks, and raises AttachmentsModified. FabricationTransaction adds a Revit Transaction: it
 * pushes the collected changes into Revit before committing, and rolls both back on cancel.
 * FabricationReadOnlyTransaction only holds a read-only document access and does not use the
 * registry. Disposing any of them before commit cancels the work.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.CADAccess;


using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

using AcColor = Autodesk.AutoCAD.Colors.Color;
using AcGeo3d = Autodesk.AutoCAD.Geometry;
using AcGePlane = Autodesk.AutoCAD.Geometry.Plane;

using Document = Autodesk.Revit.DB.Document;
using Transaction = Autodesk.Revit.DB.Transaction;
using RvtSteel = Autodesk.Revit.DB.Steel;
using CADence = Autodesk.AutoCAD.DatabaseServices;
using AdvSteel = Autodesk.AdvanceSteel;
using ADS = Autodesk.AdvanceSteel.DotNetRoots;
using ADS_3d = Autodesk.AdvanceSteel.Geometry;
using ACDBPoint = Autodesk.AdvanceSteel.Geometry.Point3d;

using RvtDwgAddon.Utils;
using RvtDwgAddon.Transactions;
using RvtDwgAddon.Tasks;


using AsyncRvtDataSerializer = RvtDwgAddon.Utils.AsyncRvtDataSerializer;


namespace RvtDwgAddon
{
    #region FabricationOnlyTransaction class

    //
    // A class to hold fabrication model read or write transactions outside of revit
    //
    //
    public partial class FabricationOnlyTransaction : IDisposable
    {
        /// <summary>
        /// Registry record for one fabrication model. ReadOnly keeps the mode of the transaction
        /// that created the entry, and a later nested read does not change it. Embedded counts how
        /// many live transaction objects share the entry: 1 for the outer one, plus one for each
        /// nested read.
        /// </summary>
        private class TransactionInfo
        {
            public bool ReadOnly = false;
            public int Embedded = 1;
        }

        /// <summary>
        /// The registry is static, so the nesting rules hold across every instance in the process.
        /// An entry exists from a successful start until Commit or CancelTransaction releases the
        /// last holder.
        /// </summary>
        private static Dictionary<string, TransactionInfo> _documentsInUse = new Dictionary<string, TransactionInfo>();

        /// <summary>
        /// A new instance is treated as a write transaction. Both constructors then set this from
        /// their arguments before anything else can read it.
        /// </summary>
        private bool _isReadOnly = true;
        /// <summary>
        /// This flag starts as true and is cleared only once the fabrication document has been made
        /// current and registered. Commit and CancelTransaction act only while it is false, so an
        /// instance whose constructor found no attachments or no document does nothing when
        /// finished.
        /// </summary>
        private bool _isFinished = true;
        /// <summary>
        /// This value is handed to HandleModelChanges when a write transaction commits.
        /// </summary>
        private bool _bAskRevit2UpdateGraphics = true;
        /// <summary>
        /// This value is forwarded to the DocumentAccess lock when it is created.
        /// </summary>
        private bool _allowASChangesPropagation;

        /// <summary>
        /// Set only when the transaction really starts. Its ExtModelId is the key used to release
        /// the registry entry, and RvtDoc and Db are read during commit.
        /// </summary>
        private SteelAttDocument _attachments = null;
        /// <summary>
        /// Set as the last step of a successful start. Commit and CancelTransaction dispose it and
        /// set it to null even when the commit or discard call throws.
        /// </summary>
        private DocumentAccess _da = null;

        /// <summary>
        /// When this is non-null, a write commit skips the Revit undo item and the
        /// AttachmentsModified event. storeGeometryDataCacheForObject also stores data only when it
        /// is non-null.
        /// </summary>
        private IASTask _task = null;
        /// <summary>
        /// Maps old object ids to new ones. It is used to adapt loaded graphics history and to
        /// rewrite the keys of serialized subelement data during commit.
        /// </summary>
        private IDictionary<Guid, Guid> _oldNewUidDictionary;

        internal bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }
        internal bool IsFinished
        {
            get { return _isFinished; }
            set { _isFinished = value; }
        }
        internal bool AskRevit2UpdateGraphics
        {
            get { return _bAskRevit2UpdateGraphics; }
            set { _bAskRevit2UpdateGraphics = value; }
        }
        internal bool AllowASChangesPropagation
        {
            get { return _allowASChangesPropagation; }
            set { _allowASChangesPropagation = value; }
        }

        /// <summary>
        /// When this map is set, the geometry update saves this precomputed history onto each
        /// changed object instead of regenerating graphics.
        /// </summary>
        internal Dictionary<Guid, SteelElementGeometryHistoryData> _HistoryData;
        /// <summary>
        /// Each call replaces any earlier map. Entries are keyed by GetGuid, and Dictionary.Add
        /// throws if two entries share a Guid.
        /// </summary>
        internal void SetHistoryData(IList<SteelElementGeometryHistoryData> data)
        {
            _HistoryData = new Dictionary<Guid, SteelElementGeometryHistoryData>();
            foreach (SteelElementGeometryHistoryData shd in data)
            {
                _HistoryData.Add(shd.GetGuid(), shd);
            }
        }

        /// <summary>
        /// There is only a setter; the map is read during commit through the private field.
        /// </summary>
        internal IDictionary<Guid, Guid> OldNewObjectsDictionary
        {
            set { _oldNewUidDictionary = value; }
        }

        //
        // Create and start a fabrication transaction or nested fabrication transaction
        //
        // For nested fabrication transaction only read transactions are allowed
        // Also, only nested or a simple transaction calls are allowed, not both kind of calls in a max. one level nesting
        // A nested write fabrication transaction cannot be started (simple start OR one nest level)
        // If backgrouynd fabrication tasks are executed a write transaction cannot be started
        //
        //
        internal FabricationOnlyTransaction(Document doc, IASTask task, bool bAllowASChangesPropagation = true)
        {
            // Start out finished, as a write transaction. If the attachments or the fabrication
            // document are missing, the instance then stays inert, with no registry entry and no
            // undo mark.
            _isFinished = true;
            _isReadOnly = false; // write transaction
            _bAskRevit2UpdateGraphics = true;
            _allowASChangesPropagation = bAllowASChangesPropagation;

            _task = task;

            //
            // Make sure we have valid attachments
            //
            bool res = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(res, "Revit model extension error: cannot add fabrication information");

            // A null result leaves the transaction unstarted, without throwing.
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                TransactionInfo ti = null;

                // This task-bound constructor accepts no existing entry at all, whether read or
                // write. It has no nesting path.
                if (_documentsInUse.TryGetValue(sad.ExtModelId, out ti))
                {
                    // a fabrication transaction is already in action
                    SCAssert.Assert(false, "Revit model extension error: illegal nesting of fabrication transactions");
                    throw new InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                }

                // If the document is null, the registry is not touched and _isFinished stays true.
                Autodesk.AdvanceSteel.DocumentManagement.Document d = sad.ASDoc;
                // check document validity to prevent exceptions inside
                if (d != null)
                {
                    //
                    // Set the active document to the model we're going to edit
                    //
                    Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(d);

                    // start a write document transaction
                    _isFinished = false;
                    // Only a started transaction keeps the attachments, which finishing needs in
                    // order to find its registry key.
                    _attachments = sad;

                    // The new entry has Embedded set to 1, so a later Commit or Cancel removes it
                    // outright.
                    _documentsInUse.Add(sad.ExtModelId, new TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 });

                    //
                    // mark the start of the undo inside the fabrication database
                    //
                    bool undoRes = SteelDwgServices.Instance.Enabler.MarkUndoStart(sad.Db.CADDatabase);
                    // MarkUndoStart is paired with MarkUndoEnd in Commit(SteelModelChanges).
                    SCAssert.Assert(undoRes, "Revit model extension error: mark undo start failed");

                    //
                    // lock the document access to our model
                    // it's a local object, not visible to the outside world
                    //
                    _da = new DocumentAccess(d, _isReadOnly, _allowASChangesPropagation);
                }
            }
        }

        /// <summary>
        /// Example: a read transaction opened inside another raises that entry's Embedded from 1 to
        /// 2 and adds no new entry. A read inside a write is also accepted, and
        /// IsWriteTransactionStarted then still reports true. A write throws whenever any entry
        /// exists.
        /// </summary>
        internal FabricationOnlyTransaction(Document doc, bool isReadOnly = false, bool bAskRevit2UpdateGraphics = true, bool bAllowASChangesPropagation = true)
        {
            _isFinished = true;
            _isReadOnly = isReadOnly;
            _bAskRevit2UpdateGraphics = bAskRevit2UpdateGraphics;
            _allowASChangesPropagation = bAllowASChangesPropagation;

            //
            // Make sure we have valid attachments
            //
            bool res = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(res, "Revit model extension error: cannot add fabrication information");

            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                TransactionInfo ti = null;

                if (_documentsInUse.TryGetValue(sad.ExtModelId, out ti))
                {
                    // The nested read reuses the outer entry's record, including its ReadOnly
                    // value.
                    if (_isReadOnly)
                    {
                        // allow read nested fabrication transaction
                        ti.Embedded++;
                    }
                    else
                    {
                        // a fabrication transaction is already in action
                        SCAssert.Assert(false, "Revit model extension error: illegal nesting of fabrication transactions");
                        throw new InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                    }
                }

                // Write transactions are also refused while the attachment's task queue holds any
                // item.
                if (!_isReadOnly)
                {
                    TasksQueue tasks = sad.Tasks;
                    if (tasks != null && tasks.Any())
                    {
                        // background tasks are executing
                        SCAssert.Assert(false, "Revit model extension error: illegal start of fabrication transaction while fabrication tasks are executting");
                        throw new InvalidOperationException("cannot start a fabrication transaction while asynchronous fabrication tasks are queued for execution");
                    }
                }

                // The checks above run before this point, so a rejected start never makes the
                // document current.
                Autodesk.AdvanceSteel.DocumentManagement.Document d = sad.ASDoc;
                // check document validity to prevent exceptions inside
                if (d != null)
                {
                    //
                    // Set the active document to the model we're going to edit
                    //
                    Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(d);

                    // start a write document transaction
                    _isFinished = false;
                    _attachments = sad;

                    // Only the first transaction on a model creates the entry. A nested read found
                    // ti above and has already raised its counter.
                    if (ti == null)
                    {
                        _documentsInUse.Add(sad.ExtModelId, new TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 });
                    }

                    // Read transactions leave the fabrication undo stack untouched.
                    if (!_isReadOnly)
                    {
                        //
                        // mark the start of the undo inside the fabrication database
                        //
                        bool undoRes = SteelDwgServices.Instance.Enabler.MarkUndoStart(sad.Db.CADDatabase);
                        SCAssert.Assert(undoRes, "Revit model extension error: mark undo start failed");
                    }

                    //
                    // lock the document access to our model
                    // it's a local object, not visible to the outside world
                    //
                    _da = new DocumentAccess(d, _isReadOnly, _allowASChangesPropagation);
                }
            }
        }

        /// <summary>
        /// The lock is released first: DiscardAllChanges drops edits, then the access is disposed.
        /// The registry holder is released after that. If DiscardAllChanges throws, the access is
        /// still disposed and the exception propagates before the registry step runs.
        /// </summary>
        public virtual void CancelTransaction()
        {
            if (!_isFinished)
            {
                // Setting the flag first makes a second call, such as Dispose after Cancel, do
                // nothing.
                _isFinished = true;

                if (_da != null)
                {
                    try
                    {
                        _da.DiscardAllChanges();
                    }
                    catch (Exception)
                    {
                        _da.Dispose();
                        _da = null;
                        throw;
                    }
                    _da.Dispose();
                    _da = null;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: how can we have an invalid document access inside a valid transaction?");
                }

                if (_attachments != null)
                {
                    TransactionInfo ti = null;

                    string uniqueId = _attachments.ExtModelId;
                    if (_documentsInUse.TryGetValue(uniqueId, out ti))
                    {
                        // A count of 1 means this is the last holder, so the entry is removed.
                        // Otherwise, for example at 2, it drops to 1 and the outer transaction
                        // keeps the entry.
                        if (ti.Embedded == 1)
                        {
                            _documentsInUse.Remove(uniqueId);
                        }
                        else
                        {
                            ti.Embedded--;
                            SCAssert.Assert(_isReadOnly, "Revit model extension error: unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Revit model extension error: missing transaction information on cancel");
                    }
                }

                _isFinished = true;
            }
        }

        /// <summary>
        /// Returns false when the document has no attachments or no entry. Otherwise it reflects
        /// the mode of the entry's creator, so reads nested in a write still report a write.
        /// </summary>
        public static bool IsWriteTransactionStarted(Document doc)
        {
            bool isWriteTransaction = false;

            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                TransactionInfo ti = null;

                if (_documentsInUse.TryGetValue(sad.ExtModelId, out ti))
                {
                    isWriteTransaction = !ti.ReadOnly;
                }
            }

            return isWriteTransaction;
        }

        /// <summary>
        /// Passes null. A write commit then creates an empty SteelModelChanges to collect into.
        /// </summary>
        public virtual void Commit()
        {
            Commit(null);
        }

        /// <summary>
        /// The order is: commit or discard the lock, release the registry holder, then for writes
        /// collect changes, validate, rebuild caches, close the undo mark and notify. The holder is
        /// released before the post-processing runs.
        /// </summary>
        internal void Commit(SteelModelChanges smc)
        {
            if (!_isFinished)
            {
                _isFinished = true;

                if (_da != null)
                {
                    try
                    {
                        // A read-only transaction never persists anything, so committing it
                        // discards.
                        if (_isReadOnly)
                        {
                            _da.DiscardAllChanges();
                        }
                        else
                        {
                            _da.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        _da.Dispose();
                        _da = null;
                        throw;
                    }
                    _da.Dispose();
                    _da = null;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: how can we have an invalid document access inside a valid transaction?");
                }

                if (_attachments != null)
                {
                    TransactionInfo ti = null;

                    string uniqueId = _attachments.ExtModelId;
                    if (_documentsInUse.TryGetValue(uniqueId, out ti))
                    {
                        if (ti.Embedded == 1)
                        {
                            _documentsInUse.Remove(uniqueId);
                        }
                        else
                        {
                            ti.Embedded--;
                            SCAssert.Assert(_isReadOnly, "Revit model extension error: unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Revit model extension error: missing transaction information on dispose");
                    }
                }

                // Only write transactions post-process. Read commits stop after releasing the lock
                // and the registry holder.
                if (!_isReadOnly)
                {
                    Guid syncItemId = Guid.Empty;
                    // modeless changes in separate updates
                    if (!SteelModelSyncState.DuringOpen && _task == null)
                    {
                        syncItemId = _attachments.GetUndoInfo().GetUndoItemIdForSteelElementsSyncChanges();
                        if (Guid.Empty == syncItemId)
                        {
                            SCAssert.Assert(false, "Revit model extension error: why do we get invalid uid for Undo here");
                        }
                        else
                        {
                            RvtSteel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(_attachments.RvtDoc, syncItemId);
                        }
                    }

                    // smc is null when Commit() was called.
                    if (smc == null)
                    {
                        smc = new SteelModelChanges();
                    }

                    ChangesFromExt changesTarget = SteelDwgServices.Instance.Changes;

                    // Changes recorded for this model are merged into smc with SetFrom.
                    if (changesTarget.AnyChanges(_attachments.ExtModelId))
                    {
                        SteelModelChanges extChanges = changesTarget.GetChanges(_attachments.ExtModelId);
                        if (extChanges != null)
                        {
                            smc.SetFrom(extChanges);
                        }
                    }

                    // The validator can delete objects, for example through
                    // FabricationTransaction.ValidateNewObjects. Changes are therefore merged a
                    // second time so those edits reach smc before caches are rebuilt.
                    if (_validator != null)
                    {
                        _validator(smc);
                        if (changesTarget.AnyChanges(_attachments.ExtModelId))
                        {
                            SteelModelChanges extChanges = changesTarget.GetChanges(_attachments.ExtModelId);
                            if (extChanges != null)
                            {
                                smc.SetFrom(extChanges);
                            }
                        }
                    }

                    // The same updater is used to collect changed elements during the subelement
                    // update and is later passed to HandleModelChanges.
                    RevitUpdater rvtUpd = new RevitUpdater(_attachments.RvtDoc);

                    // The geometry and subelement rebuilds run before MarkUndoEnd, between the two
                    // fabrication undo marks.
                    FinishFabricationModelChanges(smc, rvtUpd);

                    // mark end undo inside the fabrication database
                    bool undoRes = SteelDwgServices.Instance.Enabler.MarkUndoEnd(_attachments.Db.CADDatabase);
                    SCAssert.Assert(undoRes, "Revit model extension error: mark undo end failed");

                    // HandleModelChanges runs only when an undo item id was obtained above.
                    if (Guid.Empty != syncItemId)
                    {
                        string message = null;
                        _attachments.GetUndoInfo().HandleModelChanges(syncItemId, ref message, rvtUpd, _bAskRevit2UpdateGraphics);
                    }

                    // The event is raised only for write commits not bound to a task, and only if
                    // someone subscribed.
                    if (_task == null && AttachmentsModified != null)
                    {
                        AttachmentsModified(_attachments);
                    }
                }
            }
        }

        internal delegate void OnAttachmentModified(SteelAttDocument sad);

        /// <summary>
        /// The event is static, so handlers hear commits from every instance.
        /// </summary>
        internal static event OnAttachmentModified AttachmentsModified;

        internal delegate void ValidateChanges(SteelModelChanges smc);
        /// <summary>
        /// The validator is invoked with the collected changes during a write commit.
        /// FabricationTransaction sets it for write transactions that started.
        /// </summary>
        internal ValidateChanges _validator;

        /// <summary>
        /// Geometry is refreshed before the subelement maps are rebuilt, and both use the same
        /// change set.
        /// </summary>
        private void FinishFabricationModelChanges(SteelModelChanges smc, RevitUpdater rvtUpd)
        {
            //post processing after changes were detected

            updateChangedObjectsGeometry(smc);
            updateSubelementsMaps(smc, rvtUpd);
        }

        /// <summary>
        /// There are two paths. With _HistoryData set, it saves the supplied history bytes onto
        /// each object. Otherwise it regenerates graphics from the stored history, persists them on
        /// the master process, and fills the temporary geometry container.
        /// </summary>
        private void updateChangedObjectsGeometry(SteelModelChanges smc)
        {
            Stopwatch t = null;
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                t = Stopwatch.StartNew();

                // The logged count is taken before deduplication. Example: 2 new and 3 changed
                // items, one of them in both lists, log 5 while 4 ids are processed.
                int changedItems = 0;
                if (smc != null)
                {
                    changedItems += smc.NewItems.Count + smc.ChangedItems.Count;
                }
                ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Update changed objects geometry: {0} objects", changedItems));
            }

            // The set removes ids that appear among both new and changed items, so each object is
            // processed once.
            HashSet<Guid> hsIds = new HashSet<Guid>();
            if (smc != null)
            {
                hsIds.UnionWith(smc.NewItems.Values);
                hsIds.UnionWith(smc.ChangedItems.Values);

                if (_attachments != null)
                {
                    Document rvtDoc = _attachments.RvtDoc;
                    if (rvtDoc != null)
                    {
                        bool master = RvtSteel.SteelModelManager.GetInstance().IsMasterProcess();

                        // This history path makes no GetGraphics call; it only stores what was
                        // computed earlier.
                        if (_HistoryData != null)
                        {
                            //
                            // Now, record actual geometry cache/data
                            //
                            using (var ascat = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments))
                            {
                                foreach (var item in hsIds)
                                {
                                    var histData = getCachedGeometryDataForObjectFromTransactionTask(item);
                                    if (histData != null)
                                    {
                                        var size = histData.GetGeometryGenerationHistorySize();
                                        // Objects whose history is empty are skipped, so no
                                        // zero-size buffer is allocated.
                                        if (size > 0)
                                        {
                                            using (MarshalBufferManager mmm = new MarshalBufferManager(size))
                                            {
                                                // The history is written into the unmanaged buffer,
                                                // and its bytes are then saved on the fabrication
                                                // object.
                                                histData.GetGeometryGenerationHistory(mmm.Buffer);

                                                FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, item);
                                                if (fo != null)
                                                {
                                                    AsyncRvtDataSerializer.SaveGraphicalData(fo, mmm.GetBytes());
                                                }
                                            }
                                        }
                                    }
                                }
                                ascat.Commit();
                            }
                        }
                        else
                        {
                            //
                            // Now, record actual geometry cache/data
                            //
                            SteelElementTempGeometryContainer container = RvtSteel.SteelModelManager.GetInstance().GetSteelElementTempGeometryContainer(_attachments.RvtDoc);
                            if (container != null)
                            {
                                // The container is reset before being refilled object by object
                                // below.
                                container.Reset();
                            }

                            // if this is the client
                            // do not construct the graphics, the geometry will not be necesary
                            //
                            using (var ascat = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, !master))
                            {
                                foreach (var item in hsIds)
                                {
                                    using (GeomDisposeHelper gdh = new GeomDisposeHelper())
                                    {
                                        FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, item);
                                        if (fo != null)
                                        {
                                            // Stored history is adapted to new ids only when both
                                            // the history and the id map exist.
                                            GraphicsGenerationDataHistory ggdh = AsyncRvtDataSerializer.LoadGraphicalData(fo);
                                            if (ggdh != null && _oldNewUidDictionary != null)
                                            {
                                                ggdh.Adapt(_oldNewUidDictionary);
                                            }
                                            // This returns the graphical data plus fine, medium
                                            // and coarse geometry lists and a transform, all
                                            // written into the helper.
                                            gdh.graphicalData = SteelGraphicsUtilities.GetGraphics(rvtDoc, fo, out gdh.fineGrep, out gdh.mediumGrep, out gdh.coarseGrep, out gdh.trf, ggdh);
                                            // Only the master process writes the regenerated
                                            // graphical data back onto the object.
                                            if (master)
                                            {
                                                AsyncRvtDataSerializer.SaveGraphicalData(fo, gdh.graphicalData);
                                            }

                                            if (container != null)
                                            {
                                                storeGeometryDataCacheForObject(container, fo, ref gdh.fineGrep, ref gdh.mediumGrep, ref gdh.coarseGrep, gdh.trf, gdh.graphicalData);
                                            }
                                        }
                                    }
                                }
                                ascat.Commit();
                            }
                        }
                    }
                }
            }

            // The timer started in the audit block at the top of this method is read here.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                t.Stop();
                ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Update changed objects geometry: {0} milliseconds", t.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// This runs only when smc reports changes. New and changed ids are resolved to their main
        /// elements, missing mappings are integrated, and each main element's serialized subelement
        /// data is rebuilt and saved back. Erased ids take part only in the Reset.
        /// </summary>
        private void updateSubelementsMaps(SteelModelChanges smc, RevitUpdater rvtUpd)
        {
			if(smc != null && smc.AnyChanges())
			{
				HashSet<Guid> hsIds = new HashSet<Guid>();
				hsIds.UnionWith(smc.NewItems.Values);
				hsIds.UnionWith(smc.ChangedItems.Values);

				// This set adds erased ids to the new and changed ones, because Reset must also
				// see objects that no longer exist.
				HashSet<Guid> hsAllIds = new HashSet<Guid>(hsIds);
				hsAllIds.UnionWith(smc.ErasedItems.Values);
                if (hsAllIds != null && _attachments != null)
				{
					SubelementsInfo sei = _attachments.SubelementsInfo;
					if (sei != null)
					{
                        if (rvtUpd != null)
                        {
                            // Changed elements are collected before the subelement info is reset.
                            rvtUpd.CollectChangedElements();
                        }

                        _attachments.SubelementsInfo.Reset(hsAllIds);
						Document rvtDoc = _attachments.RvtDoc;
                        if (rvtDoc != null)
                        {
                            using (var ascat = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments))
                            {
                                HashSet<Guid> hsMain = new HashSet<Guid>();
                                foreach (var item in hsIds)
                                {
                                    // Guid.Empty means the id has no main element yet, so
                                    // IntegrateElement tries to attach it; an empty result is
                                    // skipped. Example: two changed subelements of one main
                                    // element add that main element once, because hsMain is a set.
                                    var id = sei.GetMainElement(item);
                                    if (Guid.Empty == id)
                                    {
                                        id = sei.IntegrateElement(rvtDoc, item);
                                        if (Guid.Empty != id)
                                        {
                                            hsMain.Add(id);
                                        }
                                    }
                                    else
                                    {
                                        hsMain.Add(id);
                                    }
                                }

                                foreach (Guid g in hsMain)
                                {
                                    FilerObject fo = SteelModelManager.Instance.GetASObject(rvtDoc, g);
                                    if (fo != null)
                                    {
                                        IDictionary<Guid, SubelementsInfo.SubelementInfo> subElementsData =
                                            AsyncRvtDataSerializer.LoadSubelementsData(fo);
                                        // Keys are rewritten through the id map. Example: an entry
                                        // under old id A becomes an entry under A' with subId A'.
                                        // Entries whose key is absent from the map are left out of
                                        // the new dictionary.
                                        if (subElementsData != null && _oldNewUidDictionary != null)
                                        {
                                            Dictionary<Guid, SubelementsInfo.SubelementInfo> dictTemp = new Dictionary<Guid, SubelementsInfo.SubelementInfo>();
                                            foreach (var item in subElementsData)
                                            {
                                                Guid newId;
                                                if (_oldNewUidDictionary.TryGetValue(item.Key, out newId))
                                                {
                                                    var subElInfo = item.Value;
                                                    subElInfo.subId = newId;
                                                    dictTemp.Add(newId, subElInfo);
                                                }
                                                else
                                                {
                                                    SCAssert.Assert(false, "Revit model extension error: subelement missing from adapter dictionary");
                                                }
                                            }
                                            subElementsData = dictTemp;
                                        }

                                        IDictionary<Guid, SubelementsInfo.SubelementInfo> subElementsInfo = null;
                                        // The rebuilt ids replace the object's serialized
                                        // subelement data.
                                        subElementsInfo = sei.BuildSubelementsIds(g, subElementsData);
                                        AsyncRvtDataSerializer.SaveSubelementsData(fo, subElementsInfo);
                                    }
                                }
                                ascat.Commit();
                            }
                        }
                    }
				}
			}
        }

        //
        // cache solution data acquired in the IBuildElementTask::ExecuteOnMainThread call
        //
        private SteelElementGeometryHistoryData getCachedGeometryDataForObjectFromTransactionTask(Guid id)
        {
            SteelElementGeometryHistoryData histData = null;
            if (_HistoryData != null)
            {
                _HistoryData.TryGetValue(id, out histData);
            }
            return histData;
        }

        /// <summary>
        /// Does anything only for task-bound transactions. The ref parameters let empty lists
        /// substituted for null detail levels flow back to the caller's helper. History is stored
        /// only when serializing it gives a non-empty byte array.
        /// </summary>
        private void storeGeometryDataCacheForObject(SteelElementTempGeometryContainer container, FilerObject fo,
            ref IList<GeometryObject> fineGrep, ref IList<GeometryObject> mediumGrep, ref IList<GeometryObject> coarseGrep, Transform trf,
            GraphicsGenerationDataHistory ggdh)
        {
            if (_task != null && fo != null && container != null)
            {
                //
                // Now, record actual geometry cache/data
                //
                if (fineGrep != null || mediumGrep != null || coarseGrep != null)
                {
                    // A geometry entry is added only when at least one detail level has geometry.
                    SteelElementGeometryData shr = container.AddGeometryData(fo.GetUniqueId());
                    // avoid creating Remove&Add transients--avoid NotImplementedException in DirectShape
                    if (fineGrep == null) fineGrep = new List<GeometryObject>();
                    if (mediumGrep == null) mediumGrep = new List<GeometryObject>();
                    if (coarseGrep == null) coarseGrep = new List<GeometryObject>();
                    shr.SetGraphics(fineGrep, mediumGrep, coarseGrep, trf);
                }

                if (ggdh != null)
                {
                    // The history is serialized to bytes and copied into an unmanaged buffer for
                    // SetGeometryGenerationHistory.
                    GraphicalDataSerializer gds = new GraphicalDataSerializer();
                    byte[] pData = gds.Save(ggdh);
                    if (pData != null && pData.Count() > 0)
                    {
                        SteelElementGeometryHistoryData shd = container.AddGeometryHistoryData(fo.GetUniqueId());
                        using (var mmm = new MarshalBufferManager(pData))
                        {
                            shd.SetGeometryGenerationHistory(mmm.Buffer, mmm.BufferSize);
                        }
                    }
                }
            }
        }

        //
        // IDisposable
        //
        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Dispose cancels. After a successful Commit, _isFinished is already true, so the cancel
        /// changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                CancelTransaction();

                disposedValue = true;
            }
        }


        /// <summary>
        /// Disposing before Commit discards changes and releases the registry holder; disposing
        /// after Commit only marks the object disposed.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
    #endregion FabricationOnlyTransaction class

    #region FabricationReadOnlyTransaction class
    /// <summary>
    /// A lightweight read lock. It never touches the registry or the task queue, so it can be
    /// opened while a FabricationOnlyTransaction is registered for the same model, as
    /// ValidateNewObjects does during a write commit.
    /// </summary>
    internal class FabricationReadOnlyTransaction : IDisposable
    {
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        private DocumentAccess _da = null;

        public FabricationReadOnlyTransaction(Document doc)
        {
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                Autodesk.AdvanceSteel.DocumentManagement.Document d = sad.ASDoc;
                if (d != null)
                {
                    //
                    // Set the active document to the model we're going to edit
                    //
                    Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(d);
                }

                // The access is always read-only and never propagates changes.
                _da = new DocumentAccess(d, true, false);
            }
        }

        /// <summary>
        /// The lock is released and the field cleared even when Dispose throws, so a later call
        /// does nothing.
        /// </summary>
        private void FinishTransaction()
        {
            if (_da != null)
            {
                try
                {
                    _da.Dispose();
                }
                catch (Exception)
                {
                    _da = null;
                    throw;
                }
                _da = null;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// The lock is released once; repeated Dispose calls skip it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                FinishTransaction();

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
        #endregion
    }
    #endregion FabricationReadOnlyTransaction class

    #region FabricationTransaction class
    /// <summary>
    /// Pairs the fabrication transaction with a Revit Transaction. Commit pushes the collected
    /// fabrication changes into Revit and then commits Revit, and cancel discards the fabrication
    /// edits and rolls back the Revit transaction it started.
    /// </summary>
    public class FabricationTransaction : FabricationOnlyTransaction
    {
        private Document _doc = null;
        private Transaction _rvtTrans = null;
        private bool disposedValue = false;

        /// <summary>
        /// The graphics-update flag is always true. A Revit transaction is opened only for a write
        /// that actually started, and only when the caller has not already started one. For reads
        /// or failed starts, _doc and _validator stay unset.
        /// </summary>
        public FabricationTransaction(Document doc, bool isReadOnly, String strName, bool bRevitTransactionAlreadyStarted) :
            base(doc, isReadOnly, true)
        {
            if (!IsFinished && !IsReadOnly)
            {
                if (!bRevitTransactionAlreadyStarted)
                {
                    _rvtTrans = new Transaction(doc, strName);
                    _rvtTrans.Start();
                }

                _doc = doc;

                _validator = ValidateNewObjects;
            }
        }

        /// <summary>
        /// Same as the constructor above, but the change-propagation flag is passed on to the base
        /// class.
        /// </summary>
        public FabricationTransaction(Document doc, bool isReadOnly, String strName, bool bRevitTransactionAlreadyStarted, bool bAllowASChangesPropagation) :
            base(doc, isReadOnly, true, bAllowASChangesPropagation)
        {
            if (!IsFinished && !IsReadOnly)
            {
                if (!bRevitTransactionAlreadyStarted)
                {
                    _rvtTrans = new Transaction(doc, strName);
                    _rvtTrans.Start();
                }

                _doc = doc;

                _validator = ValidateNewObjects;
            }
        }

        /// <summary>
        /// Passes false for bRevitTransactionAlreadyStarted, so a started write always opens its
        /// own Revit transaction.
        /// </summary>
        public FabricationTransaction(Document doc, bool isReadOnly, String strName) :
            this(doc, isReadOnly, strName, false)
        {
        }

        /// <summary>
        /// wasFinished is captured before the base class sets the flag, so the Revit rollback
        /// happens only for a transaction that was live. Only a Revit transaction started by this
        /// instance is rolled back.
        /// </summary>
        public override void CancelTransaction()
        {
            bool wasFinished = IsFinished;
            base.CancelTransaction();

            if (!wasFinished)
            {
                if (!IsReadOnly && _rvtTrans != null)
                {
                    _rvtTrans.RollBack();
                }

                IsFinished = true;
            }
        }

        /// <summary>
        /// Checks each new object handle that has no Revit element. A UserAutoConstructionObject
        /// without a driving passive construction object is deleted when its rule has no palette
        /// entry, it has no input objects, or it is compound. Candidates are gathered under a
        /// read-only lock, then deleted in a separate low-level access.
        /// </summary>
        public static void ValidateNewObjects(Document doc, IEnumerable<String> newObjects)
        {
            List<String> lsObjsToDel = new List<String>();

            SteelAttDocument sd = SteelModelManager.Instance.GetAttachments(doc);
            if (sd != null)
            {
                RvtExtLink rvtLink = sd.RevitLink;
                if (rvtLink != null)
                {
                    using (FabricationReadOnlyTransaction fdt = new FabricationReadOnlyTransaction(doc))
                    {
                        // check new created objects for having a Revit pair
                        foreach (var item in newObjects)
                        {
                            // Objects already paired with a Revit element are left alone.
                            if (rvtLink.GetRevitId(item) == ElementId.InvalidElementId)
                            {
                                UserAutoConstructionObject cvo = FilerObject.GetFilerObjectByHandle(item) as UserAutoConstructionObject;
                                if (cvo != null)
                                {
                                    if (!cvo.HasDrivingPassiveConstructionObject)
                                    {
                                        PaletteItem pi = ConnectionTypesContainer.Instance.GetStructuralConnectionData(cvo.NewRuleTypeRunName);
                                        // Example: an object with a palette entry and two input
                                        // objects that is not compound is kept; the same object
                                        // with zero input objects is deleted.
                                        if (pi == null || cvo.InputObjects.Count() == 0 || cvo is CompoundConstructionObject)
                                        {
                                            lsObjsToDel.Add(cvo.Handle);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (lsObjsToDel.Count > 0)
                    {
                        using (var ascat = SteelModelManager.Instance.GetASLowLevelModelAccess(sd, false, true))
                        {
                            foreach (var item in lsObjsToDel)
                            {
                                FilerObject fo = FilerObject.GetFilerObjectByHandle(item);
                                PassiveConstructionObject pco = fo as PassiveConstructionObject;
                                if (pco != null)
                                {
                                    // The flag is turned off around DelFromDb, so deleting a joint
                                    // does not delete the objects it drives, and it is restored
                                    // afterwards.
                                    pco.ShouldDeleteDrivenWhenDeleteJoint = false;
                                }
                                fo.DelFromDb();
                                if (pco != null)
                                {
                                    pco.ShouldDeleteDrivenWhenDeleteJoint = true;
                                }
                            }
                            ascat.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts the validator signature: the keys of NewItems are passed as the handles to check.
        /// </summary>
        private void ValidateNewObjects(SteelModelChanges smc)
        {
            ValidateNewObjects(_doc, smc.NewItems.Keys);
        }

        /// <summary>
        /// Supplies its own change set so the base commit fills it. For writes, that set is then
        /// applied to Revit, except during model opening, before the Revit transaction is
        /// committed.
        /// </summary>
        public override void Commit()
        {
            if (!IsFinished)
            {
                SteelModelChanges smc = new SteelModelChanges();
                Commit(smc);

                if (!IsReadOnly)
                {
                    if (!SteelModelSyncState.DuringOpen)
                    {
                        SteelModelManager.ApplyExtChanges2Rvt(_doc, smc, false);
                    }

                    if (_rvtTrans != null)
                    {
                        // The ids changed in smc are handed to SteelModelSyncState through
                        // ScopedReset, scoped to the using block that contains the Revit commit.
                        using (new ScopedReset<HashSet<Guid>>(
                            () => SteelModelSyncState.Instance(_doc).ChangesFromAS,
                            (changes) => SteelModelSyncState.Instance(_doc).SetChangesFromAS(changes),
                            smc.GetChangedIds()))
                        {
                            _rvtTrans.Commit();
                        }
                    }
                }
                else
                {
                    // A read transaction never opens a Revit transaction, because the constructors
                    // only open one for writes.
                    SCAssert.Assert(null == _rvtTrans, "Revit model extension error: we should not have a valid revit transaction here");
                }

                IsFinished = true;
            }
        }

        #region IDisposable Support

        // IDisposable
        protected override void Dispose(bool disposing)
        {
            // Cancels first, rolling back the Revit transaction if still live. The base Dispose
            // then finds the transaction finished, so its own cancel changes nothing.
            if (!disposedValue)
            {
                CancelTransaction();

                disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
	#endregion FabricationTransaction class
}
