/*
 * Keeps per-undo-item records for a steel document attached to a Revit document, so that Revit
 * undo and redo can be replayed on the attached CAD database and on the Revit elements it drives.
 * At the end of a transaction, ProcessSteelElementsAsyncChangesOnEndOfTransaction registers the
 * task built from Revit-side changes under a Guid. It either sends the task to the worker
 * (Proceed) or holds it in a pending queue (Pending); held items go out on the next proceeding
 * commit or are dropped by ClearPendingTasksQueue. HandleModelChanges snapshots model-change state
 * and changed ids into an item, and PerformUndoRedoStepOnDwg later reads that item to cancel or
 * re-enqueue unfinished work, step the CAD database, swap change state and replay warnings. Revit
 * ids to redraw build up in _rvtIdsToRefresh until UpdateRvtElementsGraphicsAfterUndoRedo sends
 * one graphics request and empties the set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;


using RvtDwgAddon.Transactions;
using RvtDwgAddon.Tasks;
using RvtDwgAddon.Warnings;
using RvtDwgAddon.Audit;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
  /// <summary>
  /// One instance serves one attached steel document, held in SteelAttachedDoc; every Guid-keyed
  /// map below is local to that document.
  /// </summary>
  class UndoInfo
  {
    internal delegate void OnAttachmentModified(SteelAttDocument sad);

    /// <summary>
    /// Raised after each undo or redo step handled by PerformUndoRedoStepOnDwg while
    /// SteelAttachedDoc is set, whether or not the CAD database was stepped.
    /// </summary>
    internal static event OnAttachmentModified AttachmentsModified;

    /// <summary>
    /// Undo item Guid to its record. Entries are added by the GetUndoItemId methods, RegisterTask
    /// and RegisterExtDocAttached, and are removed only by ClearUndoItemInfo.
    /// </summary>
    Dictionary<Guid, UndoItemInfo>      _undoItemsInfo      = new Dictionary<Guid, UndoItemInfo>();
    /// <summary>
    /// Records for change requests that can only be undone. The map is cleared at the start of
    /// every end-of-transaction pass, so an entry lives until the next transaction ends or until it
    /// is undone.
    /// </summary>
    Dictionary<Guid, UndoItemInfoTemp>  _undoItemsInfoTemp  = new Dictionary<Guid, UndoItemInfoTemp>();
    /// <summary>
    /// Guids of tasks registered while the transaction status was Pending, kept in arrival order so
    /// they are sent to the worker in that order.
    /// </summary>
    Queue<Guid>                         _pendingUndoItems   = new Queue<Guid>();
    /// <summary>
    /// Revit ids gathered over one or more undo/redo steps; they are redrawn together and then
    /// cleared by UpdateRvtElementsGraphicsAfterUndoRedo.
    /// </summary>
    HashSet<ElementId>                  _rvtIdsToRefresh    = new HashSet<ElementId>();

    internal UndoInfo(SteelAttDocument att)
    {
      SteelAttachedDoc = att;
    }

    internal SteelAttDocument SteelAttachedDoc { get; set; }

    /// <summary>
    /// Returns the tasks in queue order. A queued Guid with no record in _undoItemsInfo is skipped.
    /// </summary>
    internal List<IASTask> GetPendingTasks()
    {
      List<IASTask> pendtasks = new List<IASTask>();
      foreach (Guid id in _pendingUndoItems)
      {
        UndoItemInfo outUii = null;
        if (_undoItemsInfo.TryGetValue(id, out outUii))
        {
          pendtasks.Add(outUii.Task);
        }
      }
      return pendtasks;
    }

    /// <summary>
    /// Returns Guid.Empty when no document is attached. Otherwise it always creates a fresh Guid
    /// and record.
    /// </summary>
    internal Guid GetUndoItemIdForSteelElementsSyncChanges()
    {
      Guid id = Guid.Empty;
      if (SteelAttachedDoc != null)
      {
        id = Guid.NewGuid();
        // The first call after the document is created consumes the flag and marks the item as the
        // attach step, so undoing this item later unlinks the external model.
        if (SteelAttachedDoc.NewlyCreated) // "new document" event arrived too trough Revit API but we need to add undo items just once
        {
          SteelAttachedDoc.NewlyCreated = false;
          RegisterExtDocAttached(id);
        }
        else
        {
          _undoItemsInfo[id] = new UndoItemInfo();
        }
      }
      return id;
    }

    /// <summary>
    /// Creates an item only when new or deleted warnings are waiting for this model. Otherwise it
    /// returns Guid.Empty. bCommitting is not read.
    /// </summary>
    internal Guid GetUndoItemIdForWarnings(bool bCommitting)
    {
      Guid id = Guid.Empty;
      if (SteelAttachedDoc != null)
      {
        RvtExtLink rvtLink = SteelAttachedDoc.RevitLink;
        if (rvtLink != null)
        {
          WarningsChanges wrngChange = SteelDwgServices.Instance.Changes.GetWarningsChanges(SteelAttachedDoc.ExtModelId);
          if (wrngChange != null)
          {
            if ((wrngChange.NewWarnings != null && wrngChange.NewWarnings.Any()) ||
                (wrngChange.DelWarnings != null && wrngChange.DelWarnings.Any()))
            {
              id = Guid.NewGuid();
              UndoItemInfo uii = new UndoItemInfo();
              // HasChanges false means undo/redo of this item does not step the CAD database; only
              // the warnings are replayed and the Revit ids refreshed.
              uii.HasChanges = false;
              uii.WarningsChanges = wrngChange;
              _undoItemsInfo[id] = uii;

              if (wrngChange.NewWarnings != null && wrngChange.NewWarnings.Any())
              {
                // Keys of both the added and the deleted warning maps go into RvtIdsChanged, so
                // those elements are redrawn on undo and on redo.
                uii.RvtIdsChanged.UnionWith(wrngChange.NewWarnings.Keys);
              }
              if (wrngChange.DelWarnings != null && wrngChange.DelWarnings.Any())
              {
                uii.RvtIdsChanged.UnionWith(wrngChange.DelWarnings.Keys);
              }
              // Clearing here stops the same warning changes from being recorded again in a later
              // item.
              SteelDwgServices.Instance.Changes.ClearWarnings(SteelAttachedDoc.RvtDoc);
            }
          }
        }
      }
      return id;
    }

    /// <summary>
    /// Returns the id of the task sent to the worker, or Guid.Empty when the transaction rolled
    /// back, when no task was produced, or when the task was only held as pending. The id may also
    /// be a new Guid created for the attach step.
    /// </summary>
    internal Guid ProcessSteelElementsAsyncChangesOnEndOfTransaction(bool bCommitting, TransactionStatus transStatus)
    {
      Guid id = Guid.Empty;
      _undoItemsInfoTemp.Clear();
      if (SteelAttachedDoc != null)
      {
        if (SteelAttachedDoc.RvtDoc != null)
        {
          ChangesFromRvt ce = SteelAttachedDoc.RevitChanges;

          // Writes the change-registration timers to the journal, then resets them so the next
          // transaction is measured from zero.
          if (SteelDwgSettingsManager.Instance.EnableAudit)
          {
            long regTimeBeams = Timers.Instance.GetTime("RegisterChange-beams");
            ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Beams update register time: {0} milliseconds", regTimeBeams), true);
            long regTimeParams = Timers.Instance.GetTime("RegisterChange-params");
            ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Parameters change register time: {0} milliseconds", regTimeParams), true);
            long regTimeTrans = Timers.Instance.GetTime("RegisterChange-Transform");
            ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Tranforms register time: {0} milliseconds", regTimeTrans), true);
            Timers.Instance.ResetTime("RegisterChange-beams"); Timers.Instance.ResetTime("RegisterChange-params"); Timers.Instance.ResetTime("RegisterChange-Transform");
          }

          HashSet<ElementId> ents2highlight = new HashSet<ElementId>();
          if (bCommitting)
          {
            HashSet<ElementId> ents2highlight0 = new HashSet<ElementId>();
            // Held items are sent only when a commit proceeds, and they are sent before the new
            // task so the original order is kept.
            if ((transStatus == TransactionStatus.Proceed) && (_pendingUndoItems.Count > 0))
            {
              foreach (Guid uid in _pendingUndoItems)
              {
                IASTask task = GetRegisteredTask(uid);
                EnqueueTask(task, ents2highlight0);
              }
              _pendingUndoItems.Clear();
            }

            // The task gathers the Revit changes recorded during this transaction. A null result
            // means nothing needs processing.
            IASTask task0 = ce.GetTask();
            if (task0 != null)
            {
              RegisterTask(task0.Id, task0);

              switch (transStatus)
              {
                case TransactionStatus.Pending:
                  // Registered but not sent. The item stays in _undoItemsInfo and id stays empty
                  // until a later proceeding commit flushes the queue.
                  _pendingUndoItems.Enqueue(task0.Id);
                  break;
                case TransactionStatus.Proceed:
                  EnqueueTask(task0, ents2highlight0);
                  id = task0.Id;
                  break;
                default:
                  SCAssert.Assert(false, "Unhandled transaction status when creating undo item for steel elements changes !");
                  break;
              }
            }

            if (ents2highlight0.Any())
            {
              ents2highlight = ents2highlight0;          
            }
          }
          else
          {
            // On rollback, the cache tricks applied while changes were registered are reverted
            // instead of building a task.
            ce.RevertCacheTricks();
          }

          // Elements set up as calculating by the enqueued tasks are redrawn with one request.
          if (ents2highlight.Any())
          {
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(
              SteelAttachedDoc.RvtDoc, ents2highlight, new HashSet<ElementId>());
          }
          // Recorded changes are cleared on both the commit path and the rollback path, so the
          // next transaction starts empty.
          ce.ClearChanges();
        }
        else
        {
          SCAssert.Assert(false, "Revit model extension error: transaction being committed without AS doc properly attached");
        }
        // The attach marker goes onto this transaction's item when one was returned. Example: a
        // Proceed commit with task T gives id T.Id, and that record gets Attach with HasChanges
        // true. With no task, a new Guid is made and HasChanges is false, so undoing it only
        // unlinks the model.
        if (SteelAttachedDoc.NewlyCreated) // "new document" event arrived too trough Revit API but we need to add undo items just once
        {
          SteelAttachedDoc.NewlyCreated = false;

          bool bUpdateInfo = true;
          if (id == Guid.Empty)
          {
            bUpdateInfo = false;
            id = Guid.NewGuid();
          }
          UndoItemInfo uii = RegisterExtDocAttached(id);
          uii.HasChanges = bUpdateInfo;
        }
      }
      return id;
    }

    /// <summary>
    /// Returns the result of rvtUpd.UpdateRevit, or 0 when rvtUpd is null. The item's fields are
    /// filled only when uid is registered, but changes are integrated and reset on every call.
    /// </summary>
    internal int HandleModelChanges(Guid uid, ref string strRegenInfo, RevitUpdater rvtUpd, bool bAskRevit2UpdateGraphics)
    {
      int result = 0;
      UndoItemInfo uii = null;
      if (_undoItemsInfo.TryGetValue(uid, out uii))
      {
        // Copies the current model-change state into the item before Revit is updated;
        // HandleModelChangesForUndoRedo later swaps this copy with the live state.
        uii.EmciState = new SteelModelChangesIncrement(SteelAttachedDoc.ModelChanges);
        uii.WarningsChanges = SteelDwgServices.Instance.Changes.GetWarningsChanges(SteelAttachedDoc.ExtModelId);
      }

      Stopwatch sw = null;
      // The graphics timer is logged and reset before the update so the figure logged afterwards
      // covers only this update.
      if (SteelDwgSettingsManager.Instance.EnableAudit)
      {
        long rng = Timers.Instance.GetTime("CalcGraphics");
        ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Graphics calculation (lost, before): {0} milliseconds", rng), true);
        Timers.Instance.ResetTime("CalcGraphics");
        sw = Stopwatch.StartNew();
      }

      if (rvtUpd != null)
      {
        rvtUpd.CollectChangedElements();
        result = rvtUpd.UpdateRevit(ref strRegenInfo, bAskRevit2UpdateGraphics);
      }
      if (SteelDwgSettingsManager.Instance.EnableAudit)
      {
        sw.Stop();
        long rng = Timers.Instance.GetTime("CalcGraphics");
        ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Graphics calculation for \"handle model changes\" (AS/modeler): {0} milliseconds", rng), true);
        Timers.Instance.ResetTime("CalcGraphics");
        ApplicationUtilities.WriteJournalComment(String.Format("Cyborg: Total graphics regen (including Revit): {0} milliseconds", sw.ElapsedMilliseconds), true);
      }
      if (uii != null)
      {
        ChangesFromExt ce = SteelDwgServices.Instance.Changes;
        // The changed external ids are stored only when this model has changes. They are used on
        // undo/redo to clear caches and refresh elements.
        if (ce.AnyChanges(SteelAttachedDoc.ExtModelId))
        {
          SteelModelChanges emc = ce.GetChanges(SteelAttachedDoc.ExtModelId);
          if (emc != null)
          {
            uii.IdsChanged = emc.GetChangedIds();
          }
        }
      }
      SteelDwgServices.Instance.Changes.IntegrateAndResetChanges(SteelAttachedDoc);
      return result;
    }

    /// <summary>
    /// Swaps the document's live ModelChanges with the state stored in the item, so a later redo
    /// swaps them back. Example: stored S and live C become live S and stored C.
    /// </summary>
    internal void HandleModelChangesForUndoRedo(Guid uid)
    {
      if (_undoItemsInfo.ContainsKey(uid))
      {
        UndoItemInfo uii = _undoItemsInfo[uid];
        // Pending external changes are dropped before the swap so they are not mixed into the
        // restored state.
        SteelDwgServices.Instance.Changes.ClearChanges(SteelAttachedDoc.ExtModelId);

        SteelModelChangesIncrement storeModelChanges = SteelAttachedDoc.ModelChanges;
        SteelAttachedDoc.ModelChanges = uii.EmciState;
        uii.EmciState = storeModelChanges;
      }
      else
      {
        SCAssert.Assert(false, "Cannot find UndoItem");
      }
    }

    /// <summary>
    /// For an existing record only Task is replaced, and Attach, warnings and ids are kept.
    /// Otherwise a new record holding just the task is stored.
    /// </summary>
    internal UndoItemInfo RegisterTask(Guid uid, IASTask task)
    {
      UndoItemInfo uii = null;
      if (_undoItemsInfo.TryGetValue(uid, out uii))
      {
        _undoItemsInfo[uid].Task = task;
      }
      else
      {
        uii = new UndoItemInfo();
        uii.Task = task;
        _undoItemsInfo[uid] = uii;
      }
      return uii;
    }

    /// <summary>
    /// Returns null when uid is unknown or its record holds no task.
    /// </summary>
    internal IASTask GetRegisteredTask(Guid uid)
    {
      IASTask task = null;
      UndoItemInfo uii = null;
      if (_undoItemsInfo.TryGetValue(uid, out uii))
      {
        task = uii.Task;
      }
      return task;
    }

    /// <summary>
    /// Marks the record as the step that attached the external document, creating the record when
    /// needed. The record is returned so the caller can set HasChanges.
    /// </summary>
    internal UndoItemInfo RegisterExtDocAttached(Guid uid)
    {
      UndoItemInfo uii = null;
      if (_undoItemsInfo.TryGetValue(uid, out uii))
      {
        uii.Attach = true;
      }
      else
      {
        uii = new UndoItemInfo();
        uii.Attach = true;
        _undoItemsInfo[uid] = uii;
      }
      return uii;
    }

    /// <summary>
    /// Replays one undo (bRedo false) or redo step for the item uid on the attached CAD database
    /// and on Revit. Ids gathered here go to _rvtIdsToRefresh and are redrawn only by
    /// UpdateRvtElementsGraphicsAfterUndoRedo.
    /// </summary>
    internal void PerformUndoRedoStepOnDwg(Document document, Guid uid, bool bRedo = false)
    {
      UndoItemInfo uii = null;
      _undoItemsInfo.TryGetValue(uid, out uii);

      // An unknown uid may be a temporary change request. Those are only undone, then removed so
      // the undo happens once.
      if (uii == null)
      {
        UndoItemInfoTemp uiit = null;
        _undoItemsInfoTemp.TryGetValue(uid, out uiit);
        if (uiit != null)
        {
          SCAssert.Assert(!bRedo, "Redo-ing change request is not implemented as we did not think it was possible to ask for that");
          if (!bRedo)
          {
            UndoChangeRequest(document, uiit);
            _undoItemsInfoTemp.Remove(uid);
          }
        }
        return;
      }

      // Redoing the attach step must relink the external model first, because undoing it unlinked
      // the model.
      if (bRedo && uii.Attach)
      {
        SteelAttDocument ad = SteelModelManager.Instance.GetAttachments(document);
        SCAssert.Assert(ad == null, "Why do we still have an external dwg attached if the attachement was undone?");

        SteelModelManager.Instance.RelinkExtModel(SteelAttachedDoc);
      }

      if (SteelAttachedDoc != null)
      {
        HashSet<ElementId> idsCalculating = null;
        bool bDoTheJob = true;
        IASTask task = GetRegisteredTask(uid);
        // A task not yet executed is cancelled or re-enqueued, and the database step is skipped.
        // An executed task whose results were not applied to Revit has them captured now, and the
        // database step still runs.
        if (task != null)
        {
          if (!task.Executed)
          {
            bDoTheJob = false;

            ChangesFromRvt chfRvt = null;
            if (task is ChangesFromRvt)
            {
              chfRvt = task as ChangesFromRvt;
            }

            if (!bRedo)
            {
              if (!ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
              {
                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CancelTask(SteelAttachedDoc.RvtDoc, task.Id);

                if (chfRvt != null)
                {
                  chfRvt.RevertCacheTricks();
                  // Ids reverted by this task are split: example, reverted {1,2,3} with {2} still
                  // calculating elsewhere gives refresh {1,3} and idsCalculating {2}, which is
                  // later kept out of the cache clearing.
                  ISet<ElementId> idsStillCalculating = SteelAttachedDoc.GetAllCalculatingIds();
                  HashSet<ElementId> idsRevert = chfRvt.GetCalculatingRvtIds();
                  if (idsRevert != null && idsRevert.Any())
                  {
                    HashSet<ElementId> idsToRefresh = new HashSet<ElementId>(idsRevert);
                    idsToRefresh.ExceptWith(idsStillCalculating);
                    _rvtIdsToRefresh.UnionWith(idsToRefresh);

                    idsCalculating = new HashSet<ElementId>(idsRevert);
                    idsCalculating.ExceptWith(idsToRefresh);
                  }
                }
              }
              SteelAttachedDoc.Tasks.RemoveTask(task);
              // Elements changed in trick mode have no entry in the model-change increments, so
              // their ids and their subelement ids are added here to be cleared and refreshed.
              ISet<Guid> idsTricked = task.GetAffectedByUITrickElementIds();
              uii.IdsChanged.UnionWith(idsTricked); // these applied to objects in trick mode have no representation in the model changes incremets      

              foreach (Guid guid in idsTricked)
              {
                IDictionary<Guid, SubelementsInfo.SubelementInfo> subelements = SteelAttachedDoc.SubelementsInfo.GetSubelementsIds(document, guid);
                uii.IdsChanged.UnionWith(subelements.Keys);
              }
            }
            else
            {
              // The still-calculating set is taken before this task is enqueued again.
              ISet<ElementId> idsStillCalculating = SteelAttachedDoc.GetAllCalculatingIds();
              SteelAttachedDoc.Tasks.Enqueue(task);
              if (!ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
              {
                if (chfRvt != null)
                {
                  chfRvt.ReApplyCacheTricks();
                  HashSet<ElementId> idsRevert = chfRvt.GetCalculatingRvtIds();
                  if (idsRevert != null && idsRevert.Any())
                  {
                    HashSet<ElementId> idsToRefresh = new HashSet<ElementId>(idsRevert);
                    idsToRefresh.ExceptWith(idsStillCalculating);
                    _rvtIdsToRefresh.UnionWith(idsToRefresh);

                    idsCalculating = new HashSet<ElementId>(idsRevert);
                    idsCalculating.ExceptWith(idsToRefresh);
                  }
                }

                // Skipped when the worker-process debug mode is on; the task then stays only in
                // the local task list.
                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().EnqueueTask(SteelAttachedDoc.RvtDoc, task.Id, task.Description,
                  task.AdditionalInfo);
              }
            }
          }
          else if (!task.ChangesAppliedToRevit)
          {
            // Captures the finished task's results into the item as HandleModelChanges would, then
            // marks them applied so a later step on this item does not capture them again.
            uii.EmciState = new SteelModelChangesIncrement(SteelAttachedDoc.ModelChanges);
            uii.WarningsChanges = RvtExtWarnings.GetWarningChangesFromTask(task);
            if (task.ExecChanges != null)
            {
              uii.IdsChanged = task.ExecChanges.GetChangedIds();
            }
            SteelAttachedDoc.Tasks.RemoveTask(task);
            task.ChangesAppliedToRevit = true;
          }
        }

        if (bDoTheJob)
        {
          Autodesk.AdvanceSteel.CADLink.Database.Database db = SteelAttachedDoc.Db.CADDatabase;
          // Only items with HasChanges move the CAD database, by exactly one undo or redo step,
          // followed by the model-change swap.
          if (uii.HasChanges)
          {
            if (SteelDwgServices.Instance.Enabler != null)
            {
              if (!bRedo)
              {
                bool bUndone = SteelDwgServices.Instance.Enabler.Undo(db, 1);
                SCAssert.Assert(bUndone, "Undo failed");
              }
              else
              {
                bool bRedone = SteelDwgServices.Instance.Enabler.Redo(db, 1);
                SCAssert.Assert(bRedone, "Undo failed");
              }
              HandleModelChangesForUndoRedo(uid);
              UndoRedoEnded();
            }
            else
            {
              SCAssert.Assert(false, "Revit model extension error: Cannot undo / redo. AS RealDWG enabler is missing.");
            }
          }
          // Undoing the attach step unlinks the external model after its database step.
          if (!bRedo && uii.Attach)
          {
            SteelModelManager.Instance.UnlinkExtModel(SteelAttachedDoc, true);
          }
        }
        if (AttachmentsModified != null)
        {
          AttachmentsModified(SteelAttachedDoc);
        }

        // Redo removes the deleted warnings and posts the new ones; undo does the inverse.
        // Warnings are flushed once, only if any were touched.
        if (uii.WarningsChanges != null)
        {
          Dictionary<ElementId, HashSet<FailureDefinitionId>> delWarnings = uii.WarningsChanges.DelWarnings;
          Dictionary<ElementId, HashSet<FailureDefinitionId>> newWarnings = uii.WarningsChanges.NewWarnings;

          bool needsUpdate = false;
          if (bRedo)
          {
            if (delWarnings != null && delWarnings.Any())
            {
              foreach (KeyValuePair<ElementId, HashSet<FailureDefinitionId>> elIDs in delWarnings)
              {
                foreach (FailureDefinitionId failId in elIDs.Value)
                {
                  needsUpdate = true;
                  SteelElementProperties.RemoveWarning(document, elIDs.Key, failId);
                }
              }
            }
            if (newWarnings != null && newWarnings.Any())
            {
              foreach (KeyValuePair<ElementId, HashSet<FailureDefinitionId>> elIDs in newWarnings)
              {
                foreach (FailureDefinitionId failId in elIDs.Value)
                {
                  needsUpdate = true;
                  SteelElementProperties.PostWarning(document, elIDs.Key, failId);
                }
              }
            }
          }
          else
          {
            if (newWarnings != null && newWarnings.Any())
            {
              foreach (KeyValuePair<ElementId, HashSet<FailureDefinitionId>> elIDs in newWarnings)
              {
                foreach (FailureDefinitionId failId in elIDs.Value)
                {
                  needsUpdate = true;
                  SteelElementProperties.RemoveWarning(document, elIDs.Key, failId);
                }
              }
            }
            if (delWarnings != null && delWarnings.Any())
            {
              foreach (KeyValuePair<ElementId, HashSet<FailureDefinitionId>> elIDs in delWarnings)
              {
                foreach (FailureDefinitionId failId in elIDs.Value)
                {
                  needsUpdate = true;
                  SteelElementProperties.PostWarning(document, elIDs.Key, failId);
                }
              }
            }
          }

          if (needsUpdate)
          {
            SteelElementProperties.FlushWarnings(document, true);
          }
        }

        // idsCalculating is null unless a pending task was cancelled or re-enqueued above.
        UpdateRvtElementsAndCache(document, uii.IdsChanged, uii.RvtIdsChanged, idsCalculating);
      }
    }

    /// <summary>
    /// Tells the steel document the undo/redo finished and drops the external changes it produced,
    /// so they are not integrated again.
    /// </summary>
    void UndoRedoEnded()
    {
      SteelAttachedDoc.ASDoc.UndoRedoEnded();
      SteelDwgServices.Instance.Changes.ClearChanges(SteelAttachedDoc.ExtModelId);
    }

    /// <summary>
    /// Turns changed external ids into Revit ids to refresh and clears the subelement caches of
    /// those entities. Ids in rvtIdsHandledAlready are removed from the cache clearing.
    /// </summary>
    void UpdateRvtElementsAndCache(Document document, HashSet<Guid> asIdsChanged, HashSet<ElementId> rvtIdsChanged, HashSet<ElementId> rvtIdsHandledAlready)
    {
      if (rvtIdsChanged != null)
      {
        _rvtIdsToRefresh.UnionWith(rvtIdsChanged);
      }
      if (asIdsChanged.Count > 0)
      {
        RvtExtLink rel = SteelAttachedDoc.RevitLink;
        if (rel != null)
        {
          HashSet<ElementId> ids2update = new HashSet<ElementId>();
          ISet<Guid> ids, subelements;
          // Changed ids are widened to their main elements plus subelements before being mapped to
          // Revit ids; ids with no Revit element are skipped.
          SteelAttachedDoc.SubelementsInfo.GetMainElements(asIdsChanged, out ids, out subelements);
          ids.UnionWith(subelements);

          foreach (Guid uid in ids)
          {
            ElementId rvtId = rel.GetRevitId(uid);
            if (rvtId != ElementId.InvalidElementId)
            {
              ids2update.Add(rvtId);
            }
          }

          // This removal happens after ids2update is built, so these elements are still refreshed;
          // only their cache clearing is skipped.
          if (rvtIdsHandledAlready != null)
          {
            foreach (ElementId rvtId in rvtIdsHandledAlready)
            {
              Guid uid = rel.GetExtUniqueId(rvtId);
              if (Guid.Empty != uid)
              {
                ids.Remove(uid);
              }
            }
          }

          if (ids.Any())
          {
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearSubElementsCacheForExternalEntities(document, ids.ToList());
          }

          _rvtIdsToRefresh.UnionWith(ids2update); 

          // Subelement info is rebuilt on the attachment currently registered for the document,
          // which may differ from SteelAttachedDoc after an unlink, and is skipped when there is
          // none.
          SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(document);
          if (sad != null)
          {
            sad.SubelementsInfo.Rebuild(document, asIdsChanged);
          }
        }
      }
    }

    /// <summary>
    /// Sends one graphics update for everything gathered since the last call, then empties the set.
    /// </summary>
    internal void UpdateRvtElementsGraphicsAfterUndoRedo(Document document)
    {
      if (_rvtIdsToRefresh.Any())
      {
        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(document, _rvtIdsToRefresh, new HashSet<ElementId>());
        _rvtIdsToRefresh.Clear();
      }
    }

    /// <summary>
    /// Removing a record also removes its task, so later undo/redo of that Guid does nothing on the
    /// database.
    /// </summary>
    internal void ClearUndoItemInfo(Guid undoItemId)
    {
      _undoItemsInfo.Remove(undoItemId);
    }

    /// <summary>
    /// Drops every held task: reverts its cache tricks, redraws its calculating and tricked
    /// elements, and clears its changes. Their records stay in _undoItemsInfo.
    /// </summary>
    internal void ClearPendingTasksQueue()
    {
      HashSet<ElementId> ents2highlight = new HashSet<ElementId>();
      foreach (Guid uid in _pendingUndoItems)
      {
        IASTask task = GetRegisteredTask(uid);
        if (task != null)
        {
          ChangesFromRvt chfRvt = task as ChangesFromRvt;
          if (chfRvt != null)
          {
            chfRvt.RevertCacheTricks();
            ents2highlight.UnionWith(chfRvt.GetCalculatingRvtIds());
            ents2highlight.UnionWith(chfRvt.GetTrickedIds());
            chfRvt.ClearChanges();
          }
        }
      }
      if (ents2highlight.Any())
      {
        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(SteelAttachedDoc.RvtDoc, ents2highlight, new HashSet<ElementId>());
      }
      _pendingUndoItems.Clear();
    }

    /// <summary>
    /// Adds the task to the local task list first. Revit changes then set up their calculating
    /// elements, whose ids are added to ents2highlight for the caller to redraw.
    /// </summary>
    internal void EnqueueTask(IASTask task, HashSet<ElementId> ents2highlight)
    {
      if (task == null) return;

      SteelAttachedDoc.Tasks.Enqueue(task);

      ChangesFromRvt chFromRvt = task as ChangesFromRvt;
      if (chFromRvt != null)
      {
        ents2highlight.UnionWith(chFromRvt.SetupCalculatingElements());
      }

      if (!ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
      {
        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().EnqueueTask(
          SteelAttachedDoc.RvtDoc, task.Id, task.Description, task.AdditionalInfo);
      }
      // Creates a Revit steel undo item keyed by the task id, the same Guid under which
      // RegisterTask stores the task's record.
      Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(task.Doc, task.Id);
    }

    /// <summary>
    /// Stores the record under a new Guid and creates a Revit undo item with that Guid, so undoing
    /// it reaches the temporary branch of PerformUndoRedoStepOnDwg.
    /// </summary>
    internal void RegisterTempUndoInfo(Document doc, UndoItemInfoTemp uiit)
    {
      Guid uid = Guid.NewGuid();
      _undoItemsInfoTemp[uid] = uiit;
      Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(doc, uid);
    }

    /// <summary>
    /// Works only when an attachment is found for doc; otherwise the request is ignored.
    /// </summary>
    internal void UndoChangeRequest(Document doc, UndoItemInfoTemp uiit)
    {
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
      if (sad != null)
      {
        sad.RevitChanges.UndoRegisterChange(uiit);
      }
    }
  }
}
