/*
 * Opens and closes scoped access to the steel document attached to a Revit document, and tracks
 * nesting through the TransactionInfo stored on the shared SteelAttDocument. A constructor
 * prepares the attachments, refuses disallowed nesting, makes the steel document current, opens a
 * DocumentAccess and, for write scopes, marks an undo start on the CAD database. Commit closes the
 * access and unwinds the nesting count. For write scopes it then merges the externally collected
 * changes, runs the optional validator, regenerates geometry and subelement maps for new and
 * changed items, closes the undo mark and starts the Revit-side sync. CancelTransaction discards
 * the changes and undoes the marked range, and Dispose calls it, so a scope that was never
 * committed is rolled back. FabricationReadOnlyTransaction is a lighter read-only scope that
 * shares the same nesting counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.SteelConnectionsDB.Tasks;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// This is a class designed to support fabrication only transactions. Fabrication only transactions will track changes to the 
    /// structures inside the Advance Steel document.
    /// In Cyborg this class will begin an transaction that can change the Advance Steel document and return the SteelModelChanges 
    /// to the caller.
    /// For Hybrid fabrication the caller would then need to apply the returned changes to the Revit model.
    /// </summary>
    public class FabricationOnlyTransaction : IDisposable
    {
        /// <summary>
        /// Both constructors overwrite this default before any use: the first one with false, the
        /// second one with its isReadOnly argument.
        /// </summary>
        private bool _isReadOnly = true;

        /// <summary>
        /// Commit and CancelTransaction read this flag when they finish, to choose between
        /// committing and discarding and to decide whether to close the undo mark and clear the
        /// collected changes.
        /// </summary>
        internal bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                _isReadOnly = value;
            }
        }

        /// <summary>
        /// True means no scope is open. Constructors set it to false only once the attachments and
        /// the steel document are found, so an object built without them is inert, and Commit,
        /// CancelTransaction and Dispose do nothing on it.
        /// </summary>
        private bool _isFinished;

        internal bool IsFinished
        {
            get
            {
                return _isFinished;
            }

            set
            {
                _isFinished = value;
            }
        }

        /// <summary>
        /// Passed to HandleModelChanges at the end of a write Commit.
        /// </summary>
        private bool _bAskRevit2UpdateGraphics = true;
        internal bool AskRevit2UpdateGraphics
        {
            set
            {
                _bAskRevit2UpdateGraphics = value;
            }
            get
            {
                return _bAskRevit2UpdateGraphics;
            }
        }

        /// <summary>
        /// Passed to each DocumentAccess the constructors create.
        /// </summary>
        private bool _allowASChangesPropagation;
        internal bool AllowASChangesPropagation
        {
            get
            {
                return _allowASChangesPropagation;
            }
            set
            {
                _allowASChangesPropagation = value;
            }
        }

        /// <summary>
        /// Set only when the scope really starts, and used by Commit and CancelTransaction to
        /// unwind the shared TransactionInfo.
        /// </summary>
        private SteelAttDocument _attachments;
        /// <summary>
        /// The open access to the steel document; Commit and CancelTransaction dispose it and set
        /// it to null.
        /// </summary>
        private AdvanceSteel.DocumentManagement.DocumentAccess _da;
        /// <summary>
        /// Non-null only through the task constructor. With a task, Commit creates no sync undo
        /// item and raises no AttachmentsModified, and storeGeometryDataCacheForObject stores data
        /// only when a task is present.
        /// </summary>
        private IASTask _task;

        internal delegate void OnAttachmentModified(SteelAttDocument sad);
        /// <summary>
        /// Static event, shared by every instance, raised at the end of a write Commit that has no
        /// task.
        /// </summary>
        internal static event OnAttachmentModified AttachmentsModified;

        /// <summary>
        /// When set, updateChangedObjectsGeometry copies stored geometry history from this map onto
        /// the steel objects instead of regenerating their graphics.
        /// </summary>
        internal Dictionary<Guid, Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData> _HistoryData;
        /// <summary>
        /// Replaces any earlier map, keyed by each entry's guid; Dictionary.Add throws
        /// ArgumentException if two entries share a guid, and a null list fails at the foreach.
        /// </summary>
        internal void SetHistoryData(IList<Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData> data)
        {
            _HistoryData = new Dictionary<Guid, Revit.DB.Steel.SteelElementGeometryHistoryData>();
            foreach (Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData ghd in data)
            {
                _HistoryData.Add(ghd.GetGuid(), ghd);
            }
        }
        /// <summary>
        /// Called by a write Commit with the merged change set; any external changes it causes are
        /// merged into the same set afterwards.
        /// </summary>
        internal ValidateChanges _validator;

        /// <summary>
        /// Maps old object guids to new ones. It is used to adapt loaded graphical history and to
        /// rekey stored subelement data; it can be set but not read from outside.
        /// </summary>
        private IDictionary<Guid, Guid> _oldNewUidDictionary;
        internal IDictionary<Guid, Guid> OldNewObjectsDictionary
        {
            set
            {
                _oldNewUidDictionary = value;
            }
        }

        internal delegate void ValidateChanges(SteelModelChanges smc);

        /// <summary>
        /// Always a write scope. It throws if any scope is already open, read-only or not. Unlike
        /// the other constructor, it does not check the fabrication task queue.
        /// </summary>
        internal FabricationOnlyTransaction(Autodesk.Revit.DB.Document doc, IASTask task, bool bAllowASChangesPropagation = true)
        {
            // Starting as finished means an early return below leaves a harmless object, with
            // nothing to commit or cancel.
            _isFinished = true;

            _bAskRevit2UpdateGraphics = true;
            _allowASChangesPropagation = bAllowASChangesPropagation;
            _isReadOnly = false;
            _task = task;

            // Make sure the attachments have been created no matter what.
            bool success = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(success, "Cannot add fabrication information");

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            // If no attachments are returned, the object stays finished and every later call is a
            // no-op.
            if (attachments != null)
            {
                if (attachments.TransInfo != null)
                {
                    SCAssert.Assert(false, "Illegal nesting of fabrication transactions");
                    throw new System.InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                }

                AdvanceSteel.DocumentManagement.Document ASDoc = attachments.ASDoc;
                if (ASDoc == null)
                {
                    // No steel document: nothing has been recorded yet, so the object stays
                    // finished and TransInfo is not touched.
                    return;
                }
                AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(ASDoc);

                // Set before TransInfo and the undo mark, so that Commit or CancelTransaction
                // later undoes both of them.
                _isFinished = false;
                _attachments = attachments;
                // Embedded 1 marks the outermost scope; ReadOnly false makes
                // IsWriteTransactionStarted return true while this scope is open.
                attachments.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 };
                // The undo start pairs with MarkUndoEnd in Commit, or with MarkUndoEnd followed by
                // Undo in CancelTransaction, so the whole scope can be rolled back as one step.
                bool success2 = SteelDwgServices.Instance.Enabler.MarkUndoStart(attachments.Db.CADDatabase);
                SCAssert.Assert(success2, "Mark undo start failed");


                _da = new AdvanceSteel.DocumentManagement.DocumentAccess(ASDoc, _isReadOnly, _allowASChangesPropagation);
            }
        }

        /// <summary>
        /// Read-only scopes may nest inside any open scope, because they only bump the shared
        /// Embedded counter. A write scope must be outermost, and it also cannot start while
        /// asynchronous fabrication tasks are queued.
        /// </summary>
        internal FabricationOnlyTransaction(
                                Autodesk.Revit.DB.Document doc, 
                                bool isReadOnly, 
                                bool bAskRevit2UpdateGraphics,
                                bool bAllowASChangesPropagation = true)
        {
            _isFinished = true;
            _isReadOnly = isReadOnly;
            _bAskRevit2UpdateGraphics = bAskRevit2UpdateGraphics;
            _allowASChangesPropagation = bAllowASChangesPropagation;
            bool success = SteelModelManager.Instance.CreateAttachedModel(doc);
            SCAssert.Assert(success, "Cannot add fabrication information");
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null)
            {
                if (attachments.TransInfo != null)
                {
                    // Example: a read-only scope opened inside a write scope whose Embedded is 1
                    // raises it to 2, and the shared TransInfo keeps ReadOnly false from the outer
                    // scope.
                    if (_isReadOnly)
                    {
                        // no transaction will be marked when increasing the embedded in read-only transactions
                        // as we can embed read-only transactions.
                        attachments.TransInfo.Embedded++;
                    }
                    else
                    {
                        SCAssert.Assert(false, "Illegal nesting of fabrication transactions");
                        throw new System.InvalidOperationException("cannot start a fabrication transaction while another one is already started");
                    }
                }

                // Write scopes only; a read-only scope may start while tasks are queued.
                if (!_isReadOnly)
                {
                    Autodesk.SteelConnectionsDB.Tasks.TasksQueue tasks = attachments.Tasks;
                    if (tasks != null && tasks.Any())
                    {
                        SCAssert.Assert(false, "Illegal start of fabrication transaction while fabrication tasks are executting");
                        throw new System.InvalidOperationException("cannot start a fabrication transaction while asynchronous fabrication tasks are queued for execution");
                    }
                }

                AdvanceSteel.DocumentManagement.Document ASDoc = attachments.ASDoc;
                if (ASDoc == null)
                {
                    return;
                }
                AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(ASDoc);

                _isFinished = false;
                _attachments = attachments;

                // Only the outermost scope creates TransInfo; a nested read-only scope reuses the
                // outer one, including its ReadOnly value.
                if (attachments.TransInfo == null)
                {
                    attachments.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = _isReadOnly, Embedded = 1 };
                }

                // Undo is marked only for write scopes, because read-only scopes never change the
                // CAD database.
                if (!_isReadOnly)
                {
                    bool success2 = SteelDwgServices.Instance.Enabler.MarkUndoStart(attachments.Db.CADDatabase);
                    SCAssert.Assert(success2, "Mark undo start failed");
                }


                // The access mode follows this scope's own flag, not the ReadOnly value stored in
                // the shared TransInfo.
                _da = new AdvanceSteel.DocumentManagement.DocumentAccess(ASDoc, _isReadOnly, _allowASChangesPropagation);
            }
        }

        /// <summary>
        /// Rolls back an open scope: it discards changes in the access, unwinds the nesting counter
        /// and, for a write scope, drops the collected external changes and undoes the marked
        /// range. It does nothing once the scope is finished, which is why calling it from Dispose
        /// after Commit has no effect.
        /// </summary>
        public virtual void CancelTransaction()
        {
            if (!_isFinished)
            {
                // Marked finished first, so a second call or a Dispose after a thrown exception
                // does not run the rollback again.
                _isFinished = true;
                if (_da != null)
                {
                    try
                    {
                        _da.DiscardAllChanges();
                    }
                    catch (Exception)
                    {
                        // The access is still disposed and cleared before the exception goes on,
                        // so it is never left open.
                        _da.Dispose();
                        _da = null;
                        throw;
                    }
                    _da.Dispose();
                    _da = null;
                }
                else SCAssert.Assert(false, "How can we have an invalid document access inside a valid transaction?");

                if (_attachments != null)
                {
                    SteelAttDocument.TransactionInfo ti = _attachments.TransInfo;
                    if (ti != null)
                    {
                        // Embedded 1 means this is the outermost scope, so TransInfo is cleared.
                        // Example: with two nested read-only scopes (Embedded 2), the inner cancel
                        // leaves 1 and the outer one sets TransInfo to null.
                        if (ti.Embedded == 1)
                        {
                            _attachments.TransInfo = null;
                        }
                        else
                        {
                            // Only read-only scopes can be nested, so reaching here from a write
                            // scope is flagged by the assert.
                            ti.Embedded--; // embedded
                            SCAssert.Assert(_isReadOnly, "Unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information on cancel");
                    }
                    // Collected external changes are dropped for write scopes only, so a
                    // read-only cancel nested inside a write scope keeps the outer scope's
                    // pending change list.
                    if (!_isReadOnly)
                        SteelDwgServices.Instance.Changes.ClearChanges(_attachments.ExtModelId);

                    // MarkUndoEnd closes the range opened in the constructor, and Undo with count
                    // 1 then reverts that whole range as a single step.
                    if (!_isReadOnly)
                    {
                        if (_attachments.Db != null)
                        {
                            AdvanceSteel.CADLink.Database.Database db = _attachments.Db.CADDatabase;
                            if (db != null)
                            {
                                bool success = SteelDwgServices.Instance.Enabler.MarkUndoEnd(db);
                                success = SteelDwgServices.Instance.Enabler.Undo(db, 1);
                            }
                        }
                    }
                }
                _isFinished = true;
            }
        }

        /// <summary>
        /// This function determines whether a write type underlying fabrication transaction is already started.
        /// If the document is not prepared for fabrication the function returns false.
        /// </summary>
        /// <param name="doc">The document on which we check the fabrication transactions</param>
        /// <returns>true if a write type transaction is already started. false if not. and false if fabrication is not setup.</returns>
        public static bool IsWriteTransactionStarted(Autodesk.Revit.DB.Document doc)
        {
            // Returns false when there are no attachments or no open scope.
            bool ret = false;
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null)
            {
                Autodesk.SteelConnectionsDB.SteelAttDocument.TransactionInfo ti = attachments.TransInfo;
                // TransInfo belongs to the outermost scope, so a read-only scope nested inside a
                // write scope still reports true here.
                if (ti != null)
                    ret = !ti.ReadOnly;
            }
            return ret;
        }

        /// <summary>
        /// Passes null, so Commit(smc) starts from an empty SteelModelChanges.
        /// </summary>
        public virtual void Commit()
        {
            Commit(null);
        }
        /// <summary>
        /// Closes the scope. For a write scope, it then builds the change set and updates geometry
        /// and subelement data in steel-document accesses of its own. The undo mark is closed only
        /// after those writes, so they fall inside the same undo range, and the Revit-side sync
        /// runs after that. It does nothing on a finished scope.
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
                        // A read-only scope discards on commit as well, so nothing it did is kept.
                        if (_isReadOnly)
                            _da.DiscardAllChanges();
                        else _da.Commit();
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
                else SCAssert.Assert(false, "How can we have an invalid document access inside a valid transaction?");

                if (_attachments != null)
                {
                    SteelAttDocument.TransactionInfo ti = _attachments.TransInfo;
                    if (ti != null)
                    {
                        // Same unwinding as in CancelTransaction: the outermost scope clears
                        // TransInfo, and a nested one decrements the counter.
                        if (ti.Embedded == 1)
                        {
                            _attachments.TransInfo = null;
                        }
                        else
                        {
                            ti.Embedded--; // embedded
                            SCAssert.Assert(_isReadOnly, "Unexpected nested write transaction");
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information on dispose");
                    }

                    // Nothing more happens for read-only scopes: no undo mark, no change
                    // processing and no event.
                    if (!_isReadOnly)
                    {
                        // Stays empty while the model is opening or for task scopes, and in that
                        // case HandleModelChanges below is skipped.
                        System.Guid asSyncUndoInfoUid = System.Guid.Empty;
                        // steel sync
                        // Question: Should we use the undoitem for steel propagation process - i.e. only one undo item for all tasks
                        // Currently the process creates one undo item per task
                        if (!SteelModelSyncState.DuringOpen && _task == null)
                        {
                            asSyncUndoInfoUid = _attachments.GetUndoInfo().GetUndoItemIdForSteelElementsSyncChanges();
                            if (Guid.Empty == asSyncUndoInfoUid)
                            {
                                SCAssert.Assert(false, "Why do we get invalid uid for Undo here");
                            }
                            else
                            {
                                // The undo item is registered with Revit before the changes are
                                // processed, under the same guid that HandleModelChanges receives
                                // later.
                                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(_attachments.RvtDoc, asSyncUndoInfoUid);
                            }
                        }
                        // we may want sometimes to prevent Steel -> Revit  and allow just Revit -> Steel (ModelDocChanged event handler does not fire for Revit Undo)
                        if (smc == null)
                            smc = new Autodesk.SteelConnectionsDB.SteelModelChanges();
                        // Changes collected from the steel side are kept per external model id,
                        // and SetFrom merges them into the change set.
                        Autodesk.SteelConnectionsDB.ChangesFromExt cfx = SteelDwgServices.Instance.Changes;
                        if (cfx.AnyChanges(_attachments.ExtModelId))
                        {
                            SteelModelChanges changes = cfx.GetChanges(_attachments.ExtModelId);
                            if (changes != null)
                                smc.SetFrom(changes);
                        }
                        // The changes are read again after the validator runs, so anything the
                        // validator itself changes is included too.
                        if (_validator != null)
                        {
                            _validator(smc);
                            if (cfx.AnyChanges(_attachments.ExtModelId))
                            {
                                SteelModelChanges changes = cfx.GetChanges(_attachments.ExtModelId);
                                if (changes != null)
                                    smc.SetFrom(changes);
                            }
                        }

                        // When we are updating sub elements (where we have an additional AS document phase)
                        // we need to do those calls within an RevitWriteTransaction block
                        Autodesk.SteelConnectionsDB.Transactions.RevitUpdater ru = new Autodesk.SteelConnectionsDB.Transactions.RevitUpdater(_attachments.RvtDoc);

                        // Geometry is regenerated first and the subelement maps after; the updater
                        // is passed so that changed Revit elements are collected before the
                        // subelement info is reset.
                        FinishFabricationModelChanges(smc, ru);

                        // Closing the undo mark here puts the geometry and subelement writes into
                        // the same range that CancelTransaction would undo.
                        bool akSuccess = SteelDwgServices.Instance.Enabler.MarkUndoEnd(_attachments.Db.CADDatabase);
                        SCAssert.Assert(akSuccess, "Mark undo end failed");

                        if (Guid.Empty != asSyncUndoInfoUid)
                        {
                            string sError = null;
                            _attachments.GetUndoInfo().HandleModelChanges(asSyncUndoInfoUid, ref sError, ru, _bAskRevit2UpdateGraphics);
                        }

                        // Task scopes skip the event, as they skip the sync undo item above.
                        if (_task == null && AttachmentsModified != null)
                            AttachmentsModified(_attachments);
                    }
                }
            }
        }

        /// <summary>
        /// Fixed order: geometry data first, then the subelement maps.
        /// </summary>
        private void FinishFabricationModelChanges(SteelModelChanges smc, Autodesk.SteelConnectionsDB.Transactions.RevitUpdater rvtUpd)
        {
            updateChangedObjectsGeometry(smc);

            updateSubelementsMaps(smc, rvtUpd);
        }


        /// <summary>
        /// Writes graphics data for every new or changed object in one of two ways. With
        /// _HistoryData set, it copies the stored history bytes onto each steel object. Otherwise
        /// it regenerates graphics, saves them back only in the master process, and caches them in
        /// the temporary container. Each way commits through its own low-level access.
        /// </summary>
        private void updateChangedObjectsGeometry(SteelModelChanges smc)
        {
            System.Diagnostics.Stopwatch sw = null;
            // Auditing writes a journal line with the object count here, and a second one with the
            // elapsed time at the end.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                sw = System.Diagnostics.Stopwatch.StartNew();
                int cnt = 0;
                if (smc != null)
                {
                    // The count is the sum before removing duplicates, so an id present in both
                    // maps is counted twice; a null change set gives 0.
                    cnt += smc.NewItems.Count + smc.ChangedItems.Count;
                }
                Utils.ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Update changed objects geometry: {0} objects", cnt), true);
            }


            // Using a set removes duplicates, so an object listed as both new and changed is
            // processed once.
            HashSet<Guid> changedItems = new HashSet<Guid>();

            if (smc != null)
            {
                changedItems.UnionWith(smc.NewItems.Values);
                changedItems.UnionWith(smc.ChangedItems.Values);
                if (_attachments != null)
                {
                    Autodesk.Revit.DB.Document tempRvtDoc = _attachments.RvtDoc;
                    if (tempRvtDoc != null)
                    {
                        // In the master process the access is writable and regenerated data is
                        // saved back onto the objects; otherwise the access is read-only and only
                        // the container cache is filled.
                        bool isMasterProcess = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess();

                        // History mode: objects with no entry in the map, or with a history size
                        // of 0, are skipped.
                        if (_HistoryData != null)
                        {
                            using (AdvanceSteel.DocumentManagement.DocumentAccess d1 = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, false, false))
                            {
                                foreach (Guid g in changedItems)
                                {
                                    Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData ghd = getCachedGeometryDataForObjectFromTransactionTask(g);
                                    if (ghd != null)
                                    {
                                        int READ_SIZE = ghd.GetGeometryGenerationHistorySize();
                                        if (READ_SIZE > 0)
                                        {
                                            using (Utils.MarshalBufferManager mbm = new Utils.MarshalBufferManager(READ_SIZE))
                                            {
                                                // The history is copied into an unmanaged buffer of
                                                // READ_SIZE bytes and then saved as bytes on the
                                                // steel object.
                                                ghd.GetGeometryGenerationHistory(mbm.Buffer);
                                                AdvanceSteel.CADAccess.FilerObject fo = SteelModelManager.Instance.GetASObject(tempRvtDoc, g);
                                                if (fo != null)
                                                {
                                                    Utils.AsyncRvtDataSerializer.SaveGraphicalData(fo, mbm.GetBytes());
                                                }
                                            }
                                        }
                                    }
                                }
                                d1.Commit();
                            }
                        }
                        else
                        {
                            // The container cache is reset before it is filled again below.
                            Autodesk.Revit.DB.Steel.SteelElementTempGeometryContainer container = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().GetSteelElementTempGeometryContainer(_attachments.RvtDoc);
                            if (container != null)
                            {
                                container.Reset();
                            }

                            // Carry out the updates (commit) inside the AS transaction
                            using (AdvanceSteel.DocumentManagement.DocumentAccess d1 = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, !isMasterProcess, false))
                            {
                                foreach (Guid g in changedItems)
                                {
                                    // The helper holds the graphics outputs for a single object
                                    // and disposes them at the end of each pass.
                                    using (Utils.GeomDisposeHelper gh = new Utils.GeomDisposeHelper())
                                    {
                                        AdvanceSteel.CADAccess.FilerObject fo = SteelModelManager.Instance.GetASObject(tempRvtDoc, g);
                                        if (fo != null)
                                        {
                                            Utils.GraphicsGenerationDataHistory ggdh = Utils.AsyncRvtDataSerializer.LoadGraphicalData(fo);
                                            // Stored history may refer to objects by their old
                                            // guids, so it is adapted with the old-to-new map
                                            // before graphics are generated.
                                            if (ggdh != null && _oldNewUidDictionary != null)
                                                ggdh.Adapt(_oldNewUidDictionary);

                                            gh.graphicalData = Utils.SteelGraphicsUtilities.GetGraphics(tempRvtDoc, fo, out gh.fineGrep, out gh.mediumGrep, out gh.coarseGrep, out gh.trf, ggdh, false, false);

                                            if (isMasterProcess)
                                                Utils.AsyncRvtDataSerializer.SaveGraphicalData(fo, gh.graphicalData);

                                            // storeGeometryDataCacheForObject only stores data
                                            // when this scope has a task.
                                            if (container != null)
                                                storeGeometryDataCacheForObject(container, fo, ref gh.fineGrep, ref gh.mediumGrep, ref gh.coarseGrep, gh.trf, gh.graphicalData);
                                        }
                                    }
                                }
                                d1.Commit();
                            }
                        }
                    }
                }
            }

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                if (sw != null)
                {
                    sw.Stop();
                    Utils.ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Update changed objects geometry: {0} milliseconds", sw.ElapsedMilliseconds), true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the stored subelement data of each container touched by the changes. It returns
        /// at once when there is no change set or it has no changes. Erased items take part only in
        /// the reset, while new and changed items are traced to their containers, which are then
        /// processed once each.
        /// </summary>
        private void updateSubelementsMaps(SteelModelChanges smc, Autodesk.SteelConnectionsDB.Transactions.RevitUpdater rvtUpd)
        {
            if (smc != null && smc.AnyChanges())
            {
                HashSet<Guid> changedItems = new HashSet<Guid>();

                changedItems.UnionWith(smc.NewItems.Values);
                changedItems.UnionWith(smc.ChangedItems.Values);

                HashSet<Guid> allItems = new HashSet<Guid>(changedItems);
                // Erased ids are included so that Reset drops their entries as well.
                allItems.UnionWith(smc.ErasedItems.Values);

                if (allItems != null && _attachments != null)
                {
                    SubelementsInfo subelementsInfo = _attachments.SubelementsInfo;
                    if (subelementsInfo != null)
                    {
                        // collect everything before any modification is taken into account
                        if(rvtUpd != null)
                            rvtUpd.CollectChangedElements();
                        // Reset runs after CollectChangedElements, so the updater sees the state
                        // from before this change set.
                        _attachments.SubelementsInfo.Reset(allItems);

                        Autodesk.Revit.DB.Document tempRvtDoc = _attachments.RvtDoc;
                        if (tempRvtDoc != null)
                        {
                            using (AdvanceSteel.DocumentManagement.DocumentAccess d1 = SteelModelManager.Instance.GetASLowLevelModelAccess(_attachments, false, false))
                            {
                                HashSet<Guid> forIntegrate = new HashSet<Guid>();
                                // Each changed item is resolved to its container id: either the
                                // one already known, or one returned by IntegrateElement. An empty
                                // id from IntegrateElement means nothing is queued for that item.
                                foreach (Guid g in changedItems)
                                {
                                    Guid mainContainerId = subelementsInfo.GetMainElement(g);
                                    if (Guid.Empty == mainContainerId) // if it's a main element already, change the path maps
                                    {
                                        mainContainerId = subelementsInfo.IntegrateElement(tempRvtDoc, g);
                                        if (Guid.Empty != mainContainerId)
                                            forIntegrate.Add(mainContainerId);
                                    }
                                    else 
                                        forIntegrate.Add(mainContainerId);
                                }
                                // Each container is processed once, even when several of its
                                // subelements changed.
                                foreach (Guid g in forIntegrate)
                                {
                                        AdvanceSteel.CADAccess.FilerObject fo = SteelModelManager.Instance.GetASObject(tempRvtDoc, g);
                                        if (fo != null)
                                        {
                                            IDictionary<Guid, SubelementsInfo.SubelementInfo> siInfos = null;
                                            siInfos = Utils.AsyncRvtDataSerializer.LoadSubelementsData(fo);

                                            if (siInfos != null && _oldNewUidDictionary != null)
                                            {
                                                // Example: with a map from A to B, an entry stored
                                                // under A is re-added under B with subId B. Entries
                                                // whose key is missing from the map are left out of
                                                // the new dictionary.
                                                Dictionary<Guid, SubelementsInfo.SubelementInfo> modSiInfos = new Dictionary<Guid, SubelementsInfo.SubelementInfo>();
                                                foreach (KeyValuePair<Guid, SubelementsInfo.SubelementInfo> kvp in siInfos)
                                                {
                                                    Guid newUid;
                                                    if (_oldNewUidDictionary.TryGetValue(kvp.Key, out newUid))
                                                    {
                                                        SubelementsInfo.SubelementInfo si = kvp.Value;
                                                        si.subId = newUid;
                                                        modSiInfos.Add(newUid, si);
                                                    }
                                                    else
                                                    {
                                                        SCAssert.Assert(false, "Subelement missing from adapter dictionary");
                                                    }
                                                }
                                                siInfos = modSiInfos;
                                            }
                                            // change all the ids from the subelements - must be done once per container instead of once for each changed element in that container
                                            IDictionary<Guid, SubelementsInfo.SubelementInfo> dSiInfos = null;
                                            // The rebuilt dictionary for container g replaces the
                                            // data stored on its steel object.
                                            dSiInfos = subelementsInfo.BuildSubelementsIds(g, siInfos);
                                            Autodesk.SteelConnectionsDB.Utils.AsyncRvtDataSerializer.SaveSubelementsData(fo, dSiInfos);
                                        }
                                }
                                // One commit covers the saves for all containers.
                                d1.Commit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no history map is set or the guid has no entry.
        /// </summary>
        private Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData getCachedGeometryDataForObjectFromTransactionTask(Guid id)
        {
            Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData ghd = null;
            if (_HistoryData != null)
            {
                _HistoryData.TryGetValue(id, out ghd);
            }
            return ghd;
        }

        /// <summary>
        /// Caches geometry and history for one object in the temporary container, and only for task
        /// scopes. A geometry entry is added when at least one detail level has graphics, with the
        /// missing levels replaced by empty lists. Because those lists are passed by reference, the
        /// caller sees the replacements. History is stored only when it serializes to at least one
        /// byte.
        /// </summary>
        private void storeGeometryDataCacheForObject(
                Autodesk.Revit.DB.Steel.SteelElementTempGeometryContainer container, 
                AdvanceSteel.CADAccess.FilerObject fo, 
                ref IList<Autodesk.Revit.DB.GeometryObject> fineGrep, 
                ref IList<Autodesk.Revit.DB.GeometryObject> mediumGrep, 
                ref IList<Autodesk.Revit.DB.GeometryObject> coarseGrep, 
                Autodesk.Revit.DB.Transform trf,
                Autodesk.SteelConnectionsDB.Utils.GraphicsGenerationDataHistory ggdh)
        {
            if (_task != null && fo != null && container != null)
            {
                if (fineGrep != null || mediumGrep != null || coarseGrep != null)
                {
                    Autodesk.Revit.DB.Steel.SteelElementGeometryData geomData = container.AddGeometryData(fo.GetUniqueId());

                    if (fineGrep == null)
                        fineGrep = new List<Autodesk.Revit.DB.GeometryObject>();
                    if (mediumGrep == null)
                        mediumGrep = new List<Autodesk.Revit.DB.GeometryObject>();
                    if (coarseGrep == null)
                        coarseGrep = new List<Autodesk.Revit.DB.GeometryObject>();

                    geomData.SetGraphics(fineGrep, mediumGrep, coarseGrep, trf);
                }

                if (ggdh != null)
                {
                    Utils.GraphicalDataSerializer gds = new Utils.GraphicalDataSerializer();
                    byte[] bytes = gds.Save(ggdh);
                    if (bytes != null && bytes.Count() > 0)
                    {
                        // The serialized bytes go through an unmanaged buffer, and its size is
                        // passed along with it.
                        Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData history = container.AddGeometryHistoryData(fo.GetUniqueId());
                        using (Utils.MarshalBufferManager mbm = new Utils.MarshalBufferManager(bytes))
                        {
                            history.SetGeometryGenerationHistory(mbm.Buffer, mbm.BufferSize);
                        }
                    }
                }
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose run its cleanup once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// The disposing flag is ignored. Cleanup is a cancel, which does nothing after a
        /// successful Commit, so only uncommitted scopes are rolled back.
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
        /// A using block without Commit rolls back through CancelTransaction.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true); // State machine - unknown state, restore to original state
        }
        #endregion
    }

    /// <summary>
    /// A read-only scope that always nests by raising the shared Embedded counter, or creates
    /// TransInfo when none is open. Unlike FabricationOnlyTransaction, it does not create the
    /// attached model or reject an open write scope.
    /// </summary>
    internal class FabricationReadOnlyTransaction : IDisposable
    {
        private AdvanceSteel.DocumentManagement.DocumentAccess _da;
        private SteelAttDocument _att;

        public FabricationReadOnlyTransaction(Autodesk.Revit.DB.Document doc)
        {
            _att = SteelModelManager.Instance.GetAttachments(doc);
            if (_att != null)
            {
                if (_att.TransInfo != null)
                {
                    // It joins any open scope, including a write scope, whose ReadOnly value it
                    // leaves unchanged.
                    _att.TransInfo.Embedded++;
                }
                else
                {
                    _att.TransInfo = new SteelAttDocument.TransactionInfo() { ReadOnly = true, Embedded = 1 };
                }

                AdvanceSteel.DocumentManagement.Document ASDoc = _att.ASDoc;
                if (ASDoc != null)
                {
                    AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(ASDoc);
                }
                // The access is created whether or not a steel document was found, as read-only
                // and without change propagation.
                _da = new AdvanceSteel.DocumentManagement.DocumentAccess(ASDoc, true/*read only*/, false);
            }
        }

        /// <summary>
        /// Disposes the access without committing or discarding, then unwinds the counter: 1 clears
        /// TransInfo, and a higher value is decremented. If no scope was opened, _da is null and
        /// nothing happens.
        /// </summary>
        private void FinishTransaction()
        {
            if (_da != null)
            {
                try
                {
                    _da.Dispose();
                    if (_att.TransInfo != null)
                    {
                        if (_att.TransInfo.Embedded == 1)
                        {
                            _att.TransInfo = null;
                        }
                        else
                            _att.TransInfo.Embedded--;
                    }
                    else
                    {
                        SCAssert.Assert(false, "Missing transaction information.");
                    }
                }
                catch (Exception)
                {
                    // _da is cleared before rethrowing, so a later call does not try again.
                    _da = null;
                    throw;
                }
                _da = null;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// The disposing flag is ignored, and the flag guard makes repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                FinishTransaction();

                disposedValue = true;
            }
        }

        /// <summary>
        /// Ends the read-only scope by unwinding the shared counter.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion

    }
}
