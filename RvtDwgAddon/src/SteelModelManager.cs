/*
 * Keeps a single shared registry that pairs each open Revit document with its attached Advance
 * Steel model (a SteelAttDocument) and drives synchronization between the two. Attachments are
 * created by RegisterExtModel, or rebuilt on open by LoadAttachedModel, which restores a temporary
 * DWG from data stored in the Revit document and replays stored change increments. UnlinkExtModel,
 * RelinkExtModel and CloseAttachedModel move entries between the attached map, the detached map
 * and the CAD-database lookup, and these three must be kept in step. Queued tasks are drained one
 * per idle tick through ExecuteDelayedTask, or all at once by ExecuteAllTasks. Each result is
 * pushed into Revit through RevitUpdater, the undo info and the AddNewEnts2Rvt/SyncAS2Revit path,
 * which creates or deletes Revit counterparts. Saving, check-in and reload-latest serialize model
 * snapshots and local change increments into SteelModelInfo.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.FamilyProfile;
using RvtDwgAddon.Materials;
using RvtDwgAddon.Tasks;
using RvtDwgAddon.Transactions;
using RvtDwgAddon.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace RvtDwgAddon
{
  /// <summary>
  /// Singleton: the constructor is private and the one instance is reached through Instance, so the
  /// three dictionaries below are shared by every caller for the whole session.
  /// </summary>
  internal class SteelModelManager
  {
    /// <summary>
    /// Raised at the end of every Idling call for the document, whether or not the document has an
    /// attachment or pending tasks.
    /// </summary>
    internal delegate void OnIdle(Document doc);

    /// <summary>
    /// Raised once an attachment is fully registered, with its dictionary entry and CAD-database
    /// mapping already in place; LoadAttachedModel and RegisterExtModel both raise it.
    /// </summary>
    internal delegate void OnAttachmentLoaded(SteelAttDocument sad);

    /// <summary>
    /// Raised by CloseAttachedModel before the attachment is unlinked and its DWG closed, so
    /// handlers can still reach it through GetAttachments.
    /// </summary>
    internal delegate void OnAttachmentClosing(SteelAttDocument sad);

    // All revit commands are executed from the same thread
    public static int MainThreadId { get; set; } = -1;

    /// <summary>
    /// Optional UI sink. ExecuteDelayedTask calls it with a null-conditional, so leaving it null
    /// only suppresses the task error dialog.
    /// </summary>
    private IUIProxy _uiProxy = null;
    internal event OnIdle Idle;

    internal event OnAttachmentLoaded AttachmentsLoaded;

    internal event OnAttachmentClosing AttachmentsClosing;

    internal static SteelModelManager Instance { get { return _Instance; } }

    /// <summary>
    /// Created eagerly. The static helpers below reach all shared state through Instance.
    /// </summary>
    private static SteelModelManager _Instance = new SteelModelManager();

    // This is built on demand, whenever an initialized instance doesn't contain a previously items
    private Dictionary<IntPtr, Document> _cadDb2RvtDoc = new Dictionary<IntPtr, Document>();
    /// <summary>
    /// Holds at most one attachment per Revit document. Entries are added with Dictionary.Add by
    /// LoadAttachedModel, RelinkExtModel and RegisterExtModel, each after checking that none
    /// exists, and are removed by UnlinkExtModel.
    /// </summary>
    private Dictionary<Document, SteelAttDocument> _attachedModels = new Dictionary<Document, SteelAttDocument>();
    /// <summary>
    /// Parks unlinked attachments in memory so they can be relinked. It is filled only in the
    /// master process, and every new link clears it.
    /// </summary>
    private Dictionary<Document, SteelAttDocument> _detachedModels = new Dictionary<Document, SteelAttDocument>();

    private SteelModelManager()
    {
    }

    /// <summary>
    /// Read by GetMaterial to obtain per-type default materials when a material name has no Revit
    /// match.
    /// </summary>
    internal SteelModelCallback ExtModelCallback => _modelCallback;

    private SteelModelCallback _modelCallback = new SteelModelCallback();

    /// <summary>
    /// Returns the live dictionary rather than a copy. A caller that holds this reference keeps the
    /// old dictionary after RemoveInvalidAttachementsEntries swaps the field.
    /// </summary>
    internal Dictionary<Document, SteelAttDocument> AttachedModels => _attachedModels;
    internal IUIProxy UIProxy { get => _uiProxy; set => _uiProxy = value; }

    /// <summary>
    /// Returns true only when the uid is non-empty, the document has an attachment, and the Revit
    /// link maps the uid to a non-blank AS handle. The AS object itself is never opened.
    /// </summary>
    internal bool ObjectExists(Document doc, Guid uid)
    {
      bool retVal = false;
      if (uid != Guid.Empty)
      {
        SteelAttDocument att = GetAttachments(doc);
        if (att != null)
        {
          string strHandle = att.RevitLink.GetExtHandle(uid);
          retVal = !string.IsNullOrWhiteSpace(strHandle);
        }
      }
      return retVal;
    }

    /// <summary>
    /// Resolves an AS handle to its object in the document's attached model. It returns null for a
    /// null document, a blank handle, a missing attachment or a failed lookup, and reports failures
    /// through SCAssert instead of throwing.
    /// </summary>
    internal Autodesk.AdvanceSteel.CADAccess.FilerObject GetASObject(Document doc, string asHandle)
    {
      if (null == doc || string.IsNullOrWhiteSpace(asHandle))
      {
        return null;
      }

      Autodesk.AdvanceSteel.CADAccess.FilerObject fo = null;
      SteelAttDocument att = GetAttachments(doc);
      if (att != null)
      {
        try
        {
          // GetFilerObjectByHandle takes no document, so the attachment's AS document is made
          // current first. Otherwise the handle would be resolved against whatever document was
          // current before.
          Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(att.ASDoc);
          fo = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObjectByHandle(asHandle);
          // On a null result the handle is resolved again through the CAD database and opened for
          // read before asserting. The method still returns null here, and any exception from that
          // open is caught below.
          if (fo == null)
          {
            Autodesk.AdvanceSteel.CADAccess.FilerObject fo2 = FilerObject.GetFilerObjectByHandle(asHandle);

            ObjectId objIdAS = att.Db.getObjectIdFromHandle(asHandle);
            var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(objIdAS.AsOldId());
            bool isOk = objId.IsValid;

            Autodesk.AutoCAD.DatabaseServices.DBObject dbObj = objId.Open(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
            SCAssert.Assert(false, "Revit model extension error: cannot open AS object");
          }
        }
        catch (Exception err)
        {
          SCAssert.Assert(false, "Revit model extension error: cannot open AS object " + err.Message);
        }
      }
      return fo;
    }

    /// <summary>
    /// Maps the uid to a handle through the Revit link and delegates to the handle overload. That
    /// overload checks the attachment again and treats a blank handle as not found.
    /// </summary>
    internal Autodesk.AdvanceSteel.CADAccess.FilerObject GetASObject(Document doc, Guid asUid)
    {
      if (null == doc || Guid.Empty == asUid)
        return null;

      Autodesk.AdvanceSteel.CADAccess.FilerObject fo = null;
      SteelAttDocument att = Instance.GetAttachments(doc);
      if (att != null)
      {
        string strHandle = att.RevitLink.GetExtHandle(asUid);
        fo = GetASObject(doc, strHandle);
      }
      return fo;
    }

    /// <summary>
    /// Delegates with the id's handle string, so the same current-document and null rules apply.
    /// </summary>
    internal Autodesk.AdvanceSteel.CADAccess.FilerObject GetASObject(Document doc, Autodesk.AdvanceSteel.CADLink.Database.ObjectId objIdAS)
    {
      if (null == doc)
        return null;

      return GetASObject(doc, objIdAS.Handle);
    }

    /// <summary>
    /// Passes ExtId on to the handle overload, which treats it as an AS handle.
    /// </summary>
    internal Autodesk.AdvanceSteel.CADAccess.FilerObject GetASObject(Document doc, ExtObjectId id)
    {
      if (null == doc || null == id)
        return null;

      return GetASObject(doc, id.ExtId);
    }

    /// <summary>
    /// A valid ElementId wins over the GUID. For example, info with element 5 and uid g resolves
    /// element 5's ExtObjectId and ignores g. The GUID is used only when the ElementId is invalid.
    /// doc is dereferenced directly on the ElementId path.
    /// </summary>
    internal Autodesk.AdvanceSteel.CADAccess.FilerObject GetASObject(Document doc, Autodesk.Revit.DB.Steel.SteelInputMemberInfo info)
    {
      if (null == info)
      {
        return null;
      }

      if (info.ElementId != ElementId.InvalidElementId)
      {
        Element element = doc.GetElement(info.ElementId);
        if (element != null)
        {
          ExtObjectId id = element.GetExtObjectId(doc);
          Autodesk.AdvanceSteel.CADAccess.FilerObject fo = Instance.GetASObject(doc, id);
          return fo;
        }
      }
      else if (info.GUID != Guid.Empty)
      {
        return GetASObject(doc, info.GUID);
      }

      return null;
    }

    /// <summary>
    /// Wraps the attachment's own lookup. An exception becomes an assertion, and null is returned,
    /// just as when the document has no attachment.
    /// </summary>
    internal ExtObjectId GetExtObjectId(Document doc, ElementId rvtId)
    {
      ExtObjectId retVal = null;
      SteelAttDocument att = GetAttachments(doc);
      if (att != null)
      {
        try
        {
          retVal = att.GetExtObjectId(rvtId);
        }
        catch (Exception err)
        {
          SCAssert.Assert(false, "Revit model extension error: " + err.Message);
        }
      }
      return retVal;
    }

    /// <summary>
    /// Returns null when the document has no attachment. If the lookup throws, entries whose
    /// Document is no longer valid are dropped and the lookup is retried once; a second exception
    /// propagates to the caller.
    /// </summary>
    internal SteelAttDocument GetAttachments(Document doc)
    {
      SteelAttDocument sad = null;
      try
      {
        _attachedModels.TryGetValue(doc, out sad);
      }
      catch (Exception)
      {
        Instance.RemoveInvalidAttachementsEntries();
        _attachedModels.TryGetValue(doc, out sad);
      }
      return sad;
    }

    /// <summary>
    /// Looks only in the detached map, which UnlinkExtModel fills in the master process and any new
    /// link empties.
    /// </summary>
    internal SteelAttDocument GetUnlinkedAttachments(Document doc)
    {
      SteelAttDocument sad = null;
      _detachedModels.TryGetValue(doc, out sad);
      return sad;
    }

    /// <summary>
    /// Reverse lookup from an AS CAD database to its Revit document through the pointer-keyed map,
    /// followed by the normal attachment lookup. Returns null when the database was never
    /// registered or has since been unlinked.
    /// </summary>
    internal SteelAttDocument GetAttachments(Autodesk.AdvanceSteel.CADLink.Database.Database db)
    {
      SteelAttDocument sad = null;
      Document doc;
      if (_cadDb2RvtDoc.TryGetValue(db.Internal, out doc))
      {
        sad = GetAttachments(doc);
      }
      return sad;
    }

    /// <summary>
    /// Opens a DocumentAccess on the attachment's AS document and hands it to the caller. Returns
    /// null with an assertion when no attachment is given.
    /// </summary>
    internal DocumentAccess GetASLowLevelModelAccess(SteelAttDocument attachments, bool bReadOnly = false, bool bPropagateChanges = false)
    {
      DocumentAccess da = null;
      if (null != attachments)
      {
        da = new DocumentAccess(attachments.ASDoc, bReadOnly, bPropagateChanges);
        return da;
      }
      SCAssert.Assert(false, "Revit model extension error: cannot start model access");
      return da;
    }

    /// <summary>
    /// Returns false only when SteelModelInfo is unavailable. A document whose model info already
    /// has an external model id is left untouched and reports true. Exceptions are asserted, not
    /// rethrown.
    /// </summary>
    internal bool CreateAttachedModel(Document doc)
    {
      bool bRetVal = true;
      try
      {
        // Create an external model with no geometry. It will be poppulated later as elements are ached to Rvt
        SteelModelInfo edi = SteelModelInfo.Instance(doc);
        if (null == edi)
        {
          bRetVal = false;
          SCAssert.Assert(false, "Revit model extension error: cannot CreateAttachedModel");
        }
        else if (string.IsNullOrEmpty(edi.ExtModelId))
        {
          bRetVal &= AttachExternalModel(doc, "");
        }
      }
      catch (Exception err)
      {
        SCAssert.Assert(false, "Revit model extension error: " + err.Message);
      }

      return bRetVal;
    }

    /// <summary>
    /// Registers the DWG as this document's attachment. The model id returned by RegisterExtModel
    /// is not examined, and the result is true in every case.
    /// </summary>
    internal bool AttachExternalModel(Document doc, string strExtModel)
    {
      bool bRetVal = true;
      Instance.RegisterExtModel(doc, strExtModel);

      return (bRetVal);
    }

    /// <summary>
    /// Called on each idle tick. It runs at most one delayed task per call, and only when the
    /// document has both an attachment and sync state. bRaiseWithoutDelay is set when tasks were
    /// pending on entry, so the queue drains one task per tick without waiting.
    /// </summary>
    internal void Idling(Document doc, out bool bRaiseWithoutDelay)
    {
      bRaiseWithoutDelay = false;

      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null && SteelModelSyncState.HasStateFor(doc))
      {
        TasksQueue tasks = sad.Tasks;
        if (tasks.Any())
        {
          bool bExecTasks = true;
          // In the delayed-regeneration debug mode, the head task runs only when the worker has
          // executed it (or the worker is disabled) and the debug timer allows it. Otherwise the
          // task waits for a later tick.
          if (ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonEmphasizesDelayedRegeneration"))
          {
            // in debug mode emulates delayed AS sync events with a delay
            IASTask t = tasks.Peek();
            if (t != null && t.Executed
                         || ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
            {
              bExecTasks = _debugTimer.Process();
            }
            else
            {
              bExecTasks = false;
            }
          }
          if (bExecTasks)
          {
            Instance.ExecuteDelayedTask(doc, true, true);
          }
          bRaiseWithoutDelay = true; // if there are still tasks request another idle tick without delay
        }
      }

      if (Idle != null)
      {
        Idle(doc);
      }
    }

    /// <summary>
    /// Drains the queue synchronously. Each pass asks Revit's steel manager to execute the head
    /// task if the worker has not done so yet. ExecuteDelayedTask then dequeues and applies exactly
    /// one task, so the loop ends once the queue is empty. Journal directives are kept for these
    /// tasks.
    /// </summary>
    internal void ExecuteAllTasks(Document doc, bool bPropagateASChanges = true)
    {
      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null)
      {
        TasksQueue tasks = sad.Tasks;
        while (tasks != null && tasks.Any())
        {
          if (!ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonDisableWorkerProcess"))
          {
            IASTask t = tasks.Peek();
            if (!t.Executed)
            {
              // This is the Revit API's SteelModelManager, not this class; it executes the task by
              // id.
              Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ExecuteTask(doc, t.Id);
            }
          }
          Instance.ExecuteDelayedTask(doc, false, bPropagateASChanges);
        }
      }

      // this is made after all other delayed events are cleared
      SteelAttDocument att = Instance.GetAttachments(doc);
      if (att != null)
      {
        // Runs after the queue is empty. The pending Revit-side changes are turned into one task,
        // the collected changes are cleared, and the task then runs synchronously. Nothing runs
        // when GetTask yields null.
        var changesFromRvt = att.RevitChanges;
        IASTask t = changesFromRvt.GetTask();
        if (t != null)
        {
          changesFromRvt.ClearChanges();
          t.ExecuteSync(bPropagateASChanges);
        }
      }
    }

    /// <summary>
    /// Processes at most one task. It redraws pending elements, dequeues the head task and obtains
    /// its changes either from the worker's results or by executing the task now. It then posts
    /// warnings, pushes the changes into Revit through RevitUpdater and the undo info, and may run
    /// an audit. Returns true only when the task ran here and Execute reported success.
    /// </summary>
    internal bool ExecuteDelayedTask(Document doc, bool bDropJournalDirective, bool bPropagateASChanges)
    {
      bool bRetVal = false;

      // These defaults reach DelayedTaskExecuted when there is no attachment or nothing is queued.
      // With bDropJournalDirective true, the call is then made with code -1 and an empty message.
      int journalCode = -1;
      string journalMsg = "";

      SteelAttDocument sad = GetAttachments(doc);
      if (sad != null)
      {
        var redraw = sad.RedrawASync;
        if (redraw != null && redraw.AffectedRvtElementIds.Any())
        {
          // The affected ids are cleared after the redraw so the next call does not redraw them
          // again.
          redraw.Execute(false);
          redraw.AffectedRvtElementIds.Clear();
        }

        TasksQueue tasksQueue = sad.Tasks;
        if (tasksQueue.Any())
        {
          IASTask t = tasksQueue.Dequeue();
          if (null != t)
          {
            journalMsg = t.GetInfo();
            if (null == journalMsg)
            {
              journalMsg = "";
            }

            RvtExtLink newRel = sad.RevitLink;
            if (null != newRel)
            {
              ChangesFromExt newChanges = SteelDwgServices.Instance.Changes;

              SteelModelChanges emc = null;
              // A worker-executed task already carries its changes. They are stored in the shared
              // changes under this model's id, and the worker's warnings are posted to the
              // document.
              if (t.Executed)
              {
                emc = t.ExecChanges;
                newChanges.ModelsChanges[sad.ExtModelId] = emc;

                //save and propagate warnings to revit
                var warningsList = t.ExecWarnings;
                if (null != warningsList)
                {
                  warningsList.Post(doc);
                }
              }
              else
              {
                // Otherwise the task runs here. Its changes are read back from the shared changes
                // store and passed to VerifyChanges, which audits only when auditing is enabled.
                bRetVal = t.Execute(bPropagateASChanges);
                emc = newChanges.GetChanges(sad.ExtModelId);
                if (null != emc)
                {
                  VerifyChanges(doc, emc);
                }
              }

              if (null != emc)
              {
                // PostWarningsForDelayedDeletedConnections needs a fabrication read-only
                // transaction open around it.
                using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
                {
                  // must post the warnings inside a fabrication transaction, because we may need SteelDocument props
                  PostWarningsForDelayedDeletedConnections(doc, emc);
                }
              }

              // Set to 0 once a link exists; HandleModelChanges then replaces it, and that value
              // is what DelayedTaskExecuted reports.
              journalCode = 0;
              RevitUpdater updater = new RevitUpdater(doc);

              // Ids reported by the task, plus every id the attachment reports as calculating, are
              // given to the updater as already having up-to-date graphics.
              ISet<ElementId> rvtIdsWithPreviouslyUptoDateGraphics = t.RvtIdsForWhichGraphicsIsAlreadyUpdated;
              if (rvtIdsWithPreviouslyUptoDateGraphics != null)
              {
                updater.AddRvtIdsWithAlreadyUpToDateGraphics(rvtIdsWithPreviouslyUptoDateGraphics);
              }

              updater.AddRvtIdsWithAlreadyUpToDateGraphics(sad.GetAllCalculatingIds());

              // Tasks that came from Revit also hand over the elements marked as delayed. Their
              // calculating ids are removed only after the updater has taken them.
              if (t is ChangesFromRvt)
              {
                ChangesFromRvt changesFromRvt = t as ChangesFromRvt;
                updater.AddRevitElementsMarkedAsDelayed(changesFromRvt);
                changesFromRvt.RemoveCalculatingRvtIds();
              }

              journalCode = sad.GetUndoInfo().HandleModelChanges(t.Id, ref journalMsg, updater, true);
              // Set after HandleModelChanges, so the flag means the changes have been handed to
              // Revit.
              t.ChangesAppliedToRevit = true;

              var errorMessage = t.GetErrorMessage();
              if (!string.IsNullOrEmpty(errorMessage))
              {
                Instance.UIProxy?.DisplayWarning(Properties.Resources.RvtExtWarning_TaskDlgTitle,
                  errorMessage, string.Empty);
              }
            }
            // The audit runs only after the last queued task, only when auditing is enabled, and
            // never during a paste.
            if (!tasksQueue.Any() && SteelDwgSettingsManager.Instance.EnableAudit && !SteelModelSyncState.Instance(doc).DuringPaste)
            {
              AuditHelper.CheckCurrentModel(doc);
            }
          }
          else
          {
            // A null task in the queue suppresses the journal notification for this call.
            bDropJournalDirective = false;
          }
        }
      }

      if (bDropJournalDirective)
      {
        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().DelayedTaskExecuted(doc, journalCode, journalMsg);
      }

      return bRetVal;
    }

    /// <summary>
    /// Audit only: nothing is modified. It asserts when a delayed task created AS objects outside
    /// the allowed kinds that are not subelements, or erased objects whose Revit element is not a
    /// structural connection handler. In workshared documents it also asserts when an erased item's
    /// element is not owned by the current user.
    /// </summary>
    internal static void VerifyChanges(Document doc, SteelModelChanges emc)
    {
      if (null != emc && SteelDwgSettingsManager.Instance.EnableAudit)
      {
        SteelAttDocument sad = Instance.GetAttachments(doc);
        if (null != sad)
        {
          using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
          {
            foreach (Guid uid in emc.NewItems.Values)
            {
              FilerObject fo = Instance.GetASObject(doc, uid);
              if (fo == null)
              {
                SCAssert.Assert(false, "Revit model extension error: Can't open AS object");
                continue;
              }
              var autoTest = fo as AutoConstructionObject;
              // Automatic construction, connection, rule, parameter-set and user-point objects are
              // accepted. Anything else passes only when IsSubelement reports it as a subelement.
              if (null == autoTest && !(fo is Connection) && !(fo is ConstructionFeatureRule) && !(fo is ConnectionConstructionObject) && !(fo is RuleParameterSet) && !(fo is UserDefinedPoint))
              {
                Guid attachUid = Guid.Empty;
                bool bIsSubelement = SteelModelUtilities.IsSubelement(fo, out attachUid);
                if (!bIsSubelement)
                {
                  SCAssert.Assert(false, "Revit model extension error: It is forbidden to create new revit elements during the delayed task execution!!!");
                }
              }
            }

            foreach (Guid uid in emc.ErasedItems.Values)
            {
              ElementId rvtId = sad.RevitLink.GetRevitId(uid);
              if (ElementId.InvalidElementId != rvtId)
              {
                Element el = doc.GetElement(rvtId);
                if (!(el is StructuralConnectionHandler))
                {
                  SCAssert.Assert(false, "Revit model extension error: It is forbidden to delete revit elements during the delayed task execution!!!");
                }
              }
            }

            // Checkout status is read for changed items, falling back to the parent of a
            // subelement. Only erased items are asserted on.
            if (doc.IsWorkshared)
            {
              foreach (Guid uid in emc.ChangedItems.Values)
              {
                ElementId rvtId = sad.RevitLink.GetRevitId(uid);
                if (rvtId != ElementId.InvalidElementId)
                {
                  CheckoutStatus status = WorksharingUtils.GetCheckoutStatus(doc, rvtId);
                }
                else
                {
                  rvtId = SteelModelUtilities.GetParentForSubelement(doc, uid);
                  if (rvtId != ElementId.InvalidElementId)
                  {
                    CheckoutStatus status = WorksharingUtils.GetCheckoutStatus(doc, rvtId);
                  }
                }
              }

              foreach (Guid uid in emc.ErasedItems.Values)
              {
                ElementId rvtId = sad.RevitLink.GetRevitId(uid);
                if (rvtId != ElementId.InvalidElementId)
                {
                  var status = WorksharingUtils.GetCheckoutStatus(doc, rvtId);
                  if (CheckoutStatus.OwnedByCurrentUser != status)
                  {
                    SCAssert.Assert(false, "We mofidied elements that are not checked out. This may result in worksharing problems later.");
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// For each erased AS object that maps to a structural connection handler whose uid no longer
    /// has any AS handle in the link, this posts a connection-failed warning on that element.
    /// Callers open a fabrication read-only transaction around it, as ExecuteDelayedTask does.
    /// </summary>
    internal static void PostWarningsForDelayedDeletedConnections(Document doc, SteelModelChanges emc)
    {
      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null)
      {
        foreach (Guid uid in emc.ErasedItems.Values)
        {
          ElementId rvtId = sad.RevitLink.GetRevitId(uid);
          if (rvtId != ElementId.InvalidElementId)
          {
            StructuralConnectionHandler structConn = doc.GetElement(rvtId) as StructuralConnectionHandler;
            // Structural connections are currently deleted and recreated when they change
            // Structural connection is the the merge result of a fabrication connection and zero or more physical connections
            // This means that there migt be other physical connections merged to the structural connection that have the uid of the erased fabricationconnection
            // We need to perform the check that the uid has been eliminated from the rvt extlink  
            if (structConn != null && string.IsNullOrEmpty(sad.RevitLink.GetExtHandle(uid)))
            {
              RvtExtWarnings.PostWarning(doc, rvtId, RvtExtWarnings.ConnectionFailedWarning);

              Dictionary<Guid, Autodesk.AdvanceSteel.Geometry.Point3d> processedPointUIDs;
              SteelModelCallback.GetInputConnectionInfo(sad, structConn, out processedPointUIDs);
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies AS changes to Revit, optionally inside its own transaction. An exception rolls that
    /// transaction back. Without one, any partial changes stay in the caller's transaction. A null
    /// change set does nothing.
    /// </summary>
    internal static void ApplyExtChanges2Rvt(Document doc, SteelModelChanges smc, bool bStartRvtTransaction)
    {
      Transaction tr = null;
      bool bError = false;
      try
      {
        if (null != smc)
        {
          if (bStartRvtTransaction && null == tr)
          {
            tr = new Transaction(doc);
            tr.Start("RvtDwgAddon - sync changes on idling");
          }

          SyncAS2Revit(doc, smc);
        }
      }
      catch (Exception ex)
      {
        SCAssert.Assert(false, "Revit model extension error: exception during AS model synchronization: " + ex.Message);
        bError = true;
      }

      if (null != tr)
      {
        if (!bError)
          tr.Commit();
        else
          tr.RollBack();
      }
    }

    /// <summary>
    /// Merges the change set's new items with additionalNewItems, keyed by AS handle. On a
    /// duplicate handle the existing uid is kept, and a different uid asserts. Example: NewItems
    /// {h1: g1} plus {h1: g1, h2: g2} gives {h1: g1, h2: g2}. Nothing is created when the merged
    /// set is empty.
    /// </summary>
    internal static void AddNewEnts2Rvt(Document doc, SteelModelChanges emc, IReadOnlyDictionary<string, Guid> additionalNewItems = null, bool bSubelemCheck = true)
    {
      Dictionary<string, Guid> newItems = null;
      if (emc != null)
      {
        if (null != emc.NewItems)
        {
          // A copy, so merging below never alters emc.NewItems.
          newItems = new Dictionary<string, Guid>(emc.NewItems.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
        }
      }

      if (null != additionalNewItems)
      {
        if (null == newItems)
          newItems = new Dictionary<string, Guid>();

        foreach (var kvp2 in additionalNewItems)
        {
          if (newItems.ContainsKey(kvp2.Key))
          {
            SCAssert.Assert(newItems[kvp2.Key] == kvp2.Value, "Revit model extension error: we cannot have different uids for same handle");
          }
          else
          {
            newItems[kvp2.Key] = kvp2.Value;
          }
        }
      }

      if (null != newItems && newItems.Count > 0)
      {
        AddNewEnts2Rvt(doc, newItems, bSubelemCheck);
      }
    }

    /// <summary>
    /// Creates Revit counterparts for new AS objects. DuringAddEnts blocks re-entry, so a nested
    /// call returns at once. Reactors are switched off during creation and back on afterwards, even
    /// if creation throws, because the inner catch absorbs the exception.
    /// </summary>
    private static void AddNewEnts2Rvt(Document doc, IReadOnlyDictionary<string, Guid> changesHere, bool bSubelemCheck)
    {
      SteelModelSyncState stateInfo = SteelModelSyncState.Instance(doc);
      if (stateInfo.DuringAddEnts)
      {
        return;
      }
      stateInfo.DuringAddEnts = true;

      try
      {
        if (changesHere.Any())
        {
          SteelAttDocument sad = Instance.GetAttachments(doc);
          if (sad != null)
          {
            RvtExtLink rel = sad.RevitLink;
            if (rel != null)
            {
              SteelModelSyncState.Instance(doc).DisableRvtReactors = true;

              HashSet<string> parentstoTouch = new HashSet<string>();
              try
              {
                List<ObjectId> jointIds = new List<ObjectId>();

                using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
                {
                  //Create Revit counterpart for the new objects in AS
                  foreach (var kvp in changesHere)
                  {
                    // A uid that already has a Revit element is skipped, so repeated calls never
                    // create a second counterpart for it.
                    ElementId rvtId = SteelElementProperties.GetRevitId(doc, kvp.Value);
                    if (ElementId.InvalidElementId == rvtId)
                    {
                      FilerObject fo = FilerObject.GetFilerObjectByHandle(kvp.Key);
                      bool bAddObject = false;
                      // Only user-relevant objects are considered. A feature subelement gets no
                      // element of its own; its owner's handle is recorded instead. Other
                      // subelements are added only when bSubelemCheck is false.
                      if (SteelDwgServices.IsUserRelevantObject(fo))
                      {
                        Guid attachedFeatureUid = Guid.Empty;
                        bool bSubelement = SteelModelUtilities.IsSubelement(fo, out attachedFeatureUid);
                        if (bSubelement)
                        {
                          bAddObject = false;
                          var feature = fo as FeatureObject;
                          if (feature != null)
                          {
                            string owner = rel.GetExtHandle(attachedFeatureUid);
                            SCAssert.Assert(!string.IsNullOrWhiteSpace(owner), "Revit model extension error: missing subelement parent");
                            parentstoTouch.Add(owner);
                          }
                          else if (!bSubelemCheck)
                          {
                            bAddObject = true;
                          }
                        }
                        else
                        {
                          bAddObject = true;
                        }
                      }

                      if (bAddObject)
                      {
                        // Beams and joints are only queued here; the other mapped types get their
                        // proxy element immediately.
                        Instance.CreateAssociatedRvtElement(doc, sad.DefProvider, rel, fo, jointIds, parentstoTouch);
                      }
                    }
                  }
                }

                // The deferred work runs after the fabrication read-only transaction is disposed.
                // Delayed beams come first and joints second, so joint inputs already have Revit
                // elements to reference.
                Instance.CreateRvtBeams(doc, sad); // Create delayed beams

                Instance.CreateRvtJoints(doc, sad, jointIds);
              }
              catch (Exception ex)
              {
                SCAssert.Assert(false, "Revit model extension error: exception during AS changes propagation to Rvt: " + ex.Message);
              }

              SteelModelSyncState.Instance(doc).DisableRvtReactors = false;
            }
          }
        }
      }
      catch (Exception ex)
      {
        SCAssert.Assert(false, "Revit model extension error: exception during AS model synchronization: " + ex.Message);
      }
      stateInfo.DuringAddEnts = false;
    }

    /// <summary>
    /// Erased items are unlinked and deleted from Revit first, then new items are added. Erased
    /// uids with no Revit id are ignored. RemoveLinks runs before doc.Delete, so the link drops
    /// those ids before the elements go.
    /// </summary>
    private static void SyncAS2Revit(Document doc, SteelModelChanges emc)
    {
      if (null != emc)
      {
        SteelAttDocument sad = Instance.GetAttachments(doc);
        if (null != sad)
        {
          RvtExtLink rel = sad.RevitLink;
          if (null != rel)
          {
            List<ElementId> arrIdsDeleted = new List<ElementId>();
            foreach (var kvp in emc.ErasedItems)
            {
              ElementId rvtId = rel.GetRevitId(kvp.Value);
              if (ElementId.InvalidElementId != rvtId)
              {
                arrIdsDeleted.Add(rvtId);
              }
            }

            if (arrIdsDeleted.Count > 0)
            {
              rel.RemoveLinks(arrIdsDeleted);
              doc.Delete(arrIdsDeleted);
            }

            AddNewEnts2Rvt(doc, emc);
          }
        }
      }
    }

    /// <summary>
    /// Creates Revit beams for the handles CreateAssociatedRvtElement queued in the sync state,
    /// tagging each beam with its AS uid. Missing or non-beam handles are ignored. Once past the
    /// empty check, the queue is cleared even when the link is null, so each handle is tried only
    /// once.
    /// </summary>
    internal void CreateRvtBeams(Document doc, SteelAttDocument attachments)
    {
      SteelModelSyncState stateInfo = SteelModelSyncState.Instance(doc);
      if (!stateInfo.DelayedObjects.Any())
      {
        return;
      }
      RvtExtLink rel = attachments.RevitLink;
      if (null != rel)
      {
        using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
        {
          foreach (string handle in stateInfo.DelayedObjects)
          {
            FilerObject fo = FilerObject.GetFilerObjectByHandle(handle);
            if (fo != null)
            {
              if (fo is Beam)
              {
                Beam bms = fo as Beam;
                Element bmRvt = RvtCreator.CreateBeam(doc, bms);
                if (null != bmRvt)
                {
                  SteelElementProperties.AddToElement(bmRvt, (bms as FilerObject).GetUniqueId(), true);
                }
              }
            }
          }
        }
      }

      SteelModelSyncState.Instance(doc).ClearDelayedObjects();
    }

    /// <summary>
    /// Creates a structural connection handler for each collected joint that has no Revit
    /// counterpart yet. The attachment is looked up again from doc; the attachments argument is not
    /// read.
    /// </summary>
    internal void CreateRvtJoints(Document doc, SteelAttDocument attachments, List<ObjectId> jointIds)
    {
      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null)
      {
        RvtExtLink rel = sad.RevitLink;
        if (rel != null && jointIds.Count > 0)
        {
          using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
          {
            foreach (ObjectId objId in jointIds)
            {
              string handle = objId.Handle;
              if (rel.GetRevitId(handle) == ElementId.InvalidElementId)
              {
                UserAutoConstructionObject jointObj = DatabaseManager.Open(objId) as UserAutoConstructionObject;
                if (jointObj != null)
                {
                  // The joint's rule run name selects the palette entry. A joint without one is
                  // skipped with an assertion.
                  PaletteItem paletteTypeInfo = ConnectionTypesContainer.Instance.GetStructuralConnectionData(jointObj.NewRuleTypeRunName);

                  if (null != paletteTypeInfo)
                  {
                    var connectedElementsInfo = new System.Collections.Generic.List<SteelInputMemberInfo>();
                    foreach (FilerObject fo in jointObj.InputObjects)
                    {
                      if (null != fo)
                      {
                        Guid attachedFeatureUid = fo.GetUniqueId();
                        // A subelement input is described by its parent element plus its own uid.
                        // Any other input uses its own Revit element with an empty uid. Example: a
                        // subelement with parent P and uid g gives (P, g), and a plain member with
                        // element E gives (E, Guid.Empty).
                        ElementId elementId = SteelModelUtilities.GetParentForSubelement(doc, attachedFeatureUid);
                        if (elementId == ElementId.InvalidElementId)
                        {
                          elementId = rel.GetRevitId(attachedFeatureUid);
                          attachedFeatureUid = Guid.Empty;
                        }

                        SteelInputMemberInfo info = new SteelInputMemberInfo(elementId, attachedFeatureUid);
                        connectedElementsInfo.Add(info);
                      }
                    }

                    // A joint with no non-null inputs gets no handler.
                    if (connectedElementsInfo.Count > 0)
                    {
                      List<StructuralConnectionHandlerType> structConnTypes = new List<StructuralConnectionHandlerType>();
                      FilteredElementCollector connectionTypCollector = new FilteredElementCollector(doc);
                      connectionTypCollector.OfClass(typeof(StructuralConnectionHandlerType));
                      if (connectionTypCollector.Count() > 0)
                      {
                        structConnTypes = connectionTypCollector.Cast<StructuralConnectionHandlerType>().ToList();
                      }
                      // An existing handler type with the palette's connection guid is reused,
                      // taking the first match. A new type is created only when none exists.
                      StructuralConnectionHandlerType sst = structConnTypes.Where(x => x.ConnectionGuid.Equals(paletteTypeInfo.TypeId)).FirstOrDefault();
                      if (null == sst)
                      {
                        sst = StructuralConnectionHandlerType.Create(doc, paletteTypeInfo.Description, paletteTypeInfo.TypeId, paletteTypeInfo.Description, new ElementId(paletteTypeInfo.GetRvtCategory()));
                      }

                      StructuralConnectionHandler newSch = SteelConnectionUtil.CreateStructuralConnectionHandler(doc, connectedElementsInfo.ToList(), sst.Id, "dummy");
                      // Tagged with the joint's uid, passing false where beams and proxy elements
                      // pass true.
                      SteelElementProperties.AddToElement(newSch, (jointObj as FilerObject).GetUniqueId(), false);
                      newSch.OverrideTypeParams = true;

                    }
                  }
                  else
                  {
                    SCAssert.Assert(false, "Revit model extension error: Joint type not found in palette xml!");
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Routes one new AS object. Beams are queued by handle for CreateRvtBeams, and joints by
    /// object id for CreateRvtJoints. Other construction elements with a mapped type get a
    /// SteelProxyElement of that type, tagged with the AS uid. Objects with no mapped type are
    /// ignored.
    /// </summary>
    internal void CreateAssociatedRvtElement(Document doc, Materials.DefaultsProvider provider, RvtExtLink rel,
      FilerObject fo, List<ObjectId> jointIds, HashSet<string> parentstoTouch)
    {
      Beam bm = fo as Beam;
      if (bm != null)
      {
        // Beam creation in Revit during this event yields strange results (on 2014)
        // Only delayed creation is convenient (when the event ends)
        SteelModelSyncState.Instance(doc).AddDelayedObject(fo.Handle);
        return;
      }

      UserAutoConstructionObject joint = fo as UserAutoConstructionObject;
      if (joint != null)
      {
        // Joints are created after their final inputs after they are added to revit
        jointIds.Add(fo.GetObjectId());
        return;
      }

      GeomObjectType objType = GeomObjectType.ExtBase;
      if (GetAssociatedObjectType(fo, out objType))
      {
        ConstructionElement ce = fo as ConstructionElement;
        if (ce != null)
        {
          SteelProxyElement el = SteelProxyElement.Create(doc, objType);
          SteelElementProperties.AddToElement(el, ce.GetUniqueId(), true);

          // Also, attach any associated feature subelement to this AS uid entry. In order to be able to delete them later
          FeatureObject feature = fo as FeatureObject;
          // A feature records its owner's handle in parentstoTouch; a feature without an owner
          // asserts.
          if (null != feature)
          {
            FilerObject owner = feature.GetOwner();
            if (null != owner)
            {
              string ownerHandle = owner.Handle;
              parentstoTouch.Add(ownerHandle);
            }
            else
            {
              SCAssert.Assert(false, "Revit model extension error: AS feature without owner");
            }
          }
        }
        else
        {
          SCAssert.Assert(false, "Revit model extension error: what are we trying to add here?");
        }
      }
    }

    /// <summary>
    /// Returns 0.0 when any step fails: no material id, an element that is not a Material, no
    /// structural asset property set, or no asset.
    /// </summary>
    internal static double GetMaterialDensity(AtomicElement atomic, Document doc)
    {
      double density = 0.0;
      ElementId eid = GetMaterial(atomic, doc);
      if (eid != ElementId.InvalidElementId)
      {
        Material mtl = doc.GetElement(eid) as Material;
        if (mtl != null)
        {
          PropertySetElement pse = doc.GetElement(mtl.StructuralAssetId) as PropertySetElement;
          if (pse == null) return density;
          StructuralAsset structAsset = pse.GetStructuralAsset();
          if (structAsset == null)
            return density;
          density = structAsset.Density;
        }
      }
      return (density);
    }

    /// <summary>
    /// Looks up the Revit material by the AS material name. When there is no match, it falls back
    /// to the callback's default material for the object's mapped type. Returns InvalidElementId
    /// when neither resolves.
    /// </summary>
    internal static ElementId GetMaterial(AtomicElement atomic, Document doc)
    {
      string mtlName = atomic.Material;
      ElementId mtlId = SteelElementProperties.GetRevitMaterialId(doc, mtlName);
      GeomObjectType sag = GeomObjectType.ExtBase;
      if (mtlId == ElementId.InvalidElementId && GetAssociatedObjectType(atomic, out sag))
      {
        mtlId = Instance.ExtModelCallback.GetDefaultMaterialId(doc, sag);
      }
      return mtlId;
    }

    /// <summary>
    /// Maps an AS object to a GeomObjectType, and the first matching test wins. Any
    /// ActiveConstructionElement that is not a Connection reports true even when no subtype
    /// matches, leaving objType at ExtBase. Joints and joint occurrences map to their own types;
    /// every other object returns false.
    /// </summary>
    internal static bool GetAssociatedObjectType(FilerObject fo, out GeomObjectType objType)
    {
      objType = GeomObjectType.ExtBase;
      bool bFoundAssoc = false;

      if (fo is ActiveConstructionElement && !(fo is Connection))
      {
        if (fo is Plate)
        {
          objType = GeomObjectType.ExtPlate;
        }
        else if (fo is StraightBeam)
        {
          objType = GeomObjectType.ExtBeam;
        }
        else if (fo is AnchorPattern)
        {
          objType = GeomObjectType.ExtAnchorPattern;
        }
        else if (fo is BoltPattern)
        {
          objType = GeomObjectType.ExtBoltPattern;
        }
        else if (fo is Connector)
        {
          objType = GeomObjectType.ExtConnector;
        }
        else if (fo is WeldPattern)
        {
          objType = GeomObjectType.ExtWeldPattern;
        }
        else if (fo is ConnectionHoleFeature)
        {
          objType = GeomObjectType.ExtHole;
        }
        else if (fo is BeamShortening)
        {
          objType = GeomObjectType.ExtBeamShortening;
        }
        else if (fo is BeamNotch2Ortho || fo is BeamNotchEx)
        {
          objType = GeomObjectType.ExtBeamNotch;
        }
        else if (fo is BeamMultiContourNotch)
        {
          objType = GeomObjectType.ExtBeamMultiContourNotch;
        }
        else if (fo is PlateFeatShortening)
        {
          objType = GeomObjectType.ExtPlateFeatShortening;
        }
        else if (fo is PlateFeatVertFillet)
        {
          objType = GeomObjectType.ExtPlateFeatVertFillet;
        }
        else if (fo is PlateContourNotch)
        {
          objType = GeomObjectType.ExtPlateContourNotch;
        }
        else if (fo is PlateFeatContour)
        {
          objType = GeomObjectType.ExtPlateFeatContour;
        }

        bFoundAssoc = true;
      }
      else if (fo is UserAutoConstructionObject)
      {
        objType = GeomObjectType.ExtJoint;
        bFoundAssoc = true;
      }
      else if (fo is UserDefinedConnectionInstance)
      {
        objType = GeomObjectType.ExtJointOccurrence;
        bFoundAssoc = true;
      }

      return bFoundAssoc;
    }

    /// <summary>
    /// Copies Revit structural materials onto the atomic elements of the current AS document, not
    /// necessarily the attachment's document. Each Revit material name is mapped to a GTC name and
    /// then to an AS name. Elements without a Revit counterpart or structural material are left as
    /// they are. The DocumentAccess is committed at the end.
    /// </summary>
    internal static void MapMaterialsToAS(Document doc, bool bShowWarning)
    {
      if (null == doc)
        return;

      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null)
      {
        // Written to any element whose Revit material could not be mapped; such an element also
        // triggers the warning.
        string strDefaultMaterial = "09CuP";
        RvtExtLink rel = sad.RevitLink;

        Autodesk.AdvanceSteel.DocumentManagement.Document asDoc = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();

        if (null != asDoc && null != rel)
        {
          Autodesk.AdvanceSteel.DocumentManagement.DocumentAccess da = new Autodesk.AdvanceSteel.DocumentManagement.DocumentAccess(asDoc, false, false);
          Autodesk.AdvanceSteel.CADLink.Database.ObjectId[] IdArray = null;
          Autodesk.AdvanceSteel.CADAccess.ClassTypeFilter oFilter = new Autodesk.AdvanceSteel.CADAccess.ClassTypeFilter();
          oFilter.AppendAcceptedBaseClass(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kATOMICELEMENT);

          Autodesk.AdvanceSteel.CADAccess.DatabaseManager.GetModelObjectIds(out IdArray, oFilter);
          if (null != IdArray && IdArray.Length > 0)
          {
            bool bWarningDetected = false;

            ASGTCMappingLib.IGrMaterialMapping mid = new ASGTCMappingLib.GrMaterialMappingClass();

            foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in IdArray)
            {
              AtomicElement at = Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(id) as AtomicElement;
              if (null != at)
              {
                ElementId rvtId = rel.GetRevitId((at as FilerObject).GetUniqueId());
                Element e = doc.GetElement(rvtId);
                if (null != e)
                {
                  Parameter p = e.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
                  if (null != p)
                  {
                    Element mtl = doc.GetElement(p.AsElementId());
                    if (null != mtl && mtl is Material)
                    {
                      Material revitMat = mtl as Material;

                      string strASMaterial = "";
                      // Mapping errors are swallowed here. An empty result falls through to the
                      // default material below.
                      try
                      {
                        string strGTCMaterial = "";
                        mid.GetGTCMaterial(ASGTCMappingLib.GTCObjectCategories.kObjMaterial, revitMat.Name, ref strGTCMaterial);

                        if (null != strGTCMaterial && strGTCMaterial.Length > 0)
                          mid.GetAppMaterial(ASGTCMappingLib.GTCMaterialTypes.kMaterialStructural, strGTCMaterial, ref strASMaterial);
                      }
                      catch (Exception)
                      {
                      }

                      if (null != strASMaterial && strASMaterial.Length > 0)
                      {
                        at.Material = strASMaterial;
                      }
                      else
                      {
                        at.Material = strDefaultMaterial;
                        bWarningDetected = true;
                      }
                    }
                  }
                }
              }
            }

            if (bWarningDetected && bShowWarning)
            {
              Transaction trans = null;
              // A transaction is opened only when the document is neither modifiable nor
              // read-only. Inside an existing transaction, the failure is posted directly.
              if (!doc.IsModifiable && !doc.IsReadOnly)
              {
                trans = new Transaction(doc);
                trans.Start("RvtDwgAddon - saveAs warning");
              }
              FailureMessage warnMessage = new FailureMessage(RvtExtWarnings.SaveAsMaterialNotFound);
              doc.PostFailure(warnMessage);
              if (null != trans)
              {
                trans.Commit();
              }
            }
          }
          da.Commit();
        }
      }
    }

    // used in the "Save as" operation.
    internal static void MapMaterialsToAS(Document doc, string strDwgPath, bool bShowWarning = true)
    {
      // Makes the DWG at strDwgPath the current CAD database of the current AS document for a
      // while, maps materials into it, and restores the previous database. It then saves, closes
      // and destroys the temporary database. Mapping exceptions are swallowed, so the previous
      // database is always restored.
      if (null == doc)
        return;

      SteelAttDocument sad = Instance.GetAttachments(doc);
      if (sad != null)
      {
        Autodesk.AdvanceSteel.DocumentManagement.Document asDoc =
          Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();
        if (null != asDoc)
        {
          RvtExtLink rel = sad.RevitLink;

          Autodesk.AdvanceSteel.CADLink.Database.Database access =
            Autodesk.AdvanceSteel.CADLink.Database.Database.CreateDatabase(false, false);

          bool bValidAccess = access.Open(strDwgPath);

          if (bValidAccess && null != rel)
          {
            asDoc.registerDatabase(access);
            Autodesk.AdvanceSteel.CADLink.Database.Database oldCurrent = asDoc.CurrentCADDatabase;
            asDoc.CurrentCADDatabase = access;
            try
            {
              MapMaterialsToAS(doc, bShowWarning);
            }
            catch (Exception)
            {
            }
            asDoc.CurrentCADDatabase = oldCurrent;
          }

          access.Save();
          access.CloseInput(true);
          DocumentManager.DestroyDatabase(access);

          access.ReleaseDatabase();
        }
      }
    }

    /// <summary>
    /// Deletes the AS objects behind Revit elements that were deleted. Uids with no handle or no
    /// object are skipped, and a joint also takes every object it created. Lookup errors are
    /// asserted per uid and skipped. An exception during deletion ends the loop, so the remaining
    /// objects stay in the model.
    /// </summary>
    internal void AssociatedRvtElementsDeleted(Document doc, IList<Guid> arrUidsDeleted)
    {
      SteelAttDocument sad = GetAttachments(doc);
      if (sad != null)
      {
        RvtExtLink rel = sad.RevitLink;
        List<FilerObject> arrObjsDeleted = new List<FilerObject>();
        foreach (Guid uidObj in arrUidsDeleted)
        {
          try
          {
            string strHandle = rel.GetExtHandle(uidObj);
            if (!string.IsNullOrWhiteSpace(strHandle))
            {
              FilerObject obj = FilerObject.GetFilerObjectByHandle(strHandle);
              if (null != obj)
              {
                if (obj is UserAutoConstructionObject)
                {
                  (obj as UserAutoConstructionObject).CreatedObjects.Count();

                  arrObjsDeleted.AddRange((obj as UserAutoConstructionObject).CreatedObjects);
                }
                arrObjsDeleted.Add(obj);
              }
            }
          }
          catch (Exception err)
          {
            SCAssert.Assert(false, "Revit model extension error: " + err.Message);
          }
        }

        try
        {
          foreach (FilerObject fo in arrObjsDeleted)
          {
            if (null != fo)
              fo.DelFromDb();
          }
        }
        catch (Exception err)
        {
          SCAssert.Assert(false, "Revit model extension error: " + err.Message);
        }
      }
    }

    /// <summary>
    /// Ensures a DWG for the flavour exists at strFullFilePath. An existing file whose hash equals
    /// the stored hash is reused. A different hash deletes the file and rebuilds it from the stored
    /// data. When no data of that flavour is stored, the method returns true without writing a
    /// file, and BuildAttachment replays increments instead. Returns false when model info is
    /// missing or the restore fails.
    /// </summary>
    internal bool BuildTempModelFileIfAvailable(Document doc, SteelModelFlavour flavour, string strFullFilePath,
      ref bool bFoundNeededVersion)
    {
      bool bRetVal = false;

      // Same version of model as when last saved
      SteelModelInfo steelModelInfo = SteelModelInfo.Instance(doc);
      if (null != steelModelInfo)
      {
        // create attachment data on disk
        Guid lastModelDataHash = Guid.Empty;
        bFoundNeededVersion = steelModelInfo.GetExtModelDataHash(flavour, out lastModelDataHash);

        bool bBuildModel = false;
        if (File.Exists(strFullFilePath))
        {
          Guid tempModelHash = SteelModelUtilities.GetLocalFileHash(strFullFilePath);
          if (lastModelDataHash != tempModelHash)
          {
            try
            {
              File.Delete(strFullFilePath);
            }
            catch (Exception ex)
            {
              SCAssert.Assert(false, "Revit model extension error: cannot delete old ext model: " + ex.Message);
            }

            bBuildModel = true;
          }
          else
          {
            bRetVal = true;
          }
        }
        else
        {
          bBuildModel = true;
        }

        if (bBuildModel)
        {
          if (bFoundNeededVersion)
          {
            // A stored size of zero or less is treated as inconsistent info, and the method
            // returns false.
            int bufferSize = steelModelInfo.GetExtModelDataSize(flavour);
            if (bufferSize > 0)
            {
              using (MarshalBufferManager unpinnedModelData = new MarshalBufferManager(bufferSize))
              {
                bool bSuccess = steelModelInfo.GetExtModelData(flavour,
                  unpinnedModelData.Buffer, unpinnedModelData.BufferSize);

                SCAssert.Assert(bSuccess, "Revit model extension error: inconsistent ext model info");

                bRetVal = SteelModelUtilities.RestoreModelFromData(unpinnedModelData.GetBytes(),
                  lastModelDataHash, strFullFilePath);
              }
            }
            else
            {
              SCAssert.Assert(false, "Revit model extension error: inconsistent ext model info");
            }
          }
          else
          {
            bRetVal = true;
          }
        }
      }
      return bRetVal;
    }

    /// <summary>
    /// Builds a new attachment: it prepares the DWG, loads it, and replays change increments when
    /// no snapshot of the flavour is stored. The sharable flavour replays every stored increment;
    /// the local flavour replays only the first nNumLastSTCChanges. Extra changes go after those,
    /// and everything is applied in one ApplyTo. Returns null when model info is missing or the
    /// file cannot be prepared.
    /// </summary>
    internal SteelAttDocument BuildAttachment(Document doc, SteelModelFlavour flavour, string strDestinationPath,
      int nNumLastSTCChanges, SteelModelChangesIncrement extraChangesToApply)
    {
      SteelAttDocument attachments = null;
      SteelModelInfo edi = SteelModelInfo.Instance(doc);

      if (null != edi)
      {
        string extModelId = edi.ExtModelId;
        bool bFoundNeededVersion = false;
        if (BuildTempModelFileIfAvailable(doc, flavour, strDestinationPath, ref bFoundNeededVersion))
        {
          attachments = new SteelAttDocument(doc);
          attachments.ExtModelFilePath = strDestinationPath;

          // Access model
          string newExtModelId = SteelDwgServices.Instance.LoadDwg(attachments, strDestinationPath, extModelId);
          // LoadDwg may return a different id from the stored one. The returned id is the one the
          // attachment keeps.
          attachments.ExtModelId = newExtModelId;

          SteelModelChangesIncrement changesToApply = null;

          if (!bFoundNeededVersion)
          {
            if (SteelModelFlavour.UpToDateSharableModelData == flavour)
            {
              int nIncrementCount = edi.GetExtModelChangesIncrementsCount();

              changesToApply = new SteelModelChangesIncrement();
              // Example: with three stored increments, indexes 0, 1 and 2 are merged in that
              // order, and zero-size entries are skipped.
              for (int i = 0; i < nIncrementCount; ++i)
              {
                int nSize = edi.GetExtModelChangesIncrementSize(i);
                if (nSize > 0)
                {
                  using (var buffMgt = new MarshalBufferManager(nSize))
                  {
                    bool bExtract = edi.GetExtModelChangesIncrement(i, buffMgt.Buffer, buffMgt.BufferSize);
                    SteelModelChangesIncrement ic = new SteelModelChangesIncrement(buffMgt.GetBytes());
                    changesToApply.AddChanges(ic);
                  }
                }
              }
            }
            else if (SteelModelFlavour.UpToDateLocalModelData == flavour)
            {
              changesToApply = new SteelModelChangesIncrement();
              // Example: with nNumLastSTCChanges set to 3, only increments 0 to 2 are replayed,
              // whatever the stored count.
              for (int i = 0; i < nNumLastSTCChanges; ++i) // limit to last STC changes
              {
                int nSize = edi.GetExtModelChangesIncrementSize(i);
                if (nSize > 0)
                {
                  using (var buffMgt = new MarshalBufferManager(nSize))
                  {
                    bool bExtract = edi.GetExtModelChangesIncrement(i, buffMgt.Buffer, buffMgt.BufferSize);
                    SteelModelChangesIncrement ic = new SteelModelChangesIncrement(buffMgt.GetBytes());
                    changesToApply.AddChanges(ic);
                  }
                }
              }
            }
            else
            {
              SCAssert.Assert(false, "Revit model extension error: trying to get unavailable, unexpected steel model version");
            }
          }

          // Apply extra changes
          if (null != extraChangesToApply)
          {
            // Extra changes are always appended after the stored increments, or used alone when no
            // increments were collected.
            if (null != changesToApply)
            {
              changesToApply.AddChanges(extraChangesToApply);
            }
            else
            {
              changesToApply = extraChangesToApply;
            }
          }

          if (null != changesToApply)
          {
            changesToApply.ApplyTo(attachments);
          }

          // get local changes only for last Rvt version we sync'ed with, but not for a newly opened STC
          if (SteelModelFlavour.UpToDateSharableModelData == flavour)
          {
            // The local increment is read from model info and kept on the attachment, not applied.
            int nLocalIncrementSize = edi.GetExtModelLocalChangesIncrementSize();
            if (nLocalIncrementSize > 0)
            {
              using (var buffMgt = new MarshalBufferManager(nLocalIncrementSize))
              {
                bool bExtract = edi.GetExtModelLocalChangesIncrement(buffMgt.Buffer, nLocalIncrementSize);
                SteelModelChangesIncrement ic = new SteelModelChangesIncrement(buffMgt.GetBytes());
                // We don't apply the changes right away as we want to be able to sent them to STC later as well
                attachments.ModelChanges = ic;
              }
            }
          }
        }
      }
      return attachments;
    }

    /// <summary>
    /// Rebuilds the attachment for a document whose model info names an external model, using a
    /// fresh temporary DWG path. A new attachment is registered in the attached and CAD-database
    /// maps, the detached map and pending changes are cleared, and AttachmentsLoaded is raised. An
    /// existing attachment with the same model id is left alone; a different id asserts.
    /// </summary>
    internal void LoadAttachedModel(Document doc, SteelModelFlavour flavour, int nNumLastSTCChanges = 0,
      SteelModelChangesIncrement extraChangesToApply = null)
    {
      string strExtModelId;
      string strFullFilePath;
      if (GetAttachmentFileInfo(doc, out strExtModelId, out strFullFilePath))
      {
        SteelAttDocument attachments = GetAttachments(doc);
        if (attachments == null) // first attachements - just register
        {
          attachments = BuildAttachment(doc, flavour, strFullFilePath, nNumLastSTCChanges,
            extraChangesToApply);
          if (attachments != null)
          {
            // Add cannot collide in the attached map here, because the null check above showed no
            // entry for doc.
            _attachedModels.Add(doc, attachments);
            _detachedModels.Clear();
            _cadDb2RvtDoc.Add(attachments.Db.CADDatabase.Internal, doc);

            SteelModelSyncState.DocumentOpened(doc);

            SteelDwgServices.Instance.Changes.ClearChanges(doc);

            if (AttachmentsLoaded != null)
            {
              AttachmentsLoaded(attachments);
            }
          }
          else
          {
            SCAssert.Assert(false, "Revit model extension error: Missing ext model info in revit");
          }
        }
        else if (attachments.ExtModelId != strExtModelId)
        {
          SCAssert.Assert(false, "Revit model extension error: we have attachments when we should not have");
        }
      }
    }

    // When bRemoveFromRevit = false the model state is kept alive in memory after the relink.
    internal void UnlinkExtModel(SteelAttDocument att, bool bRemoveFromRevit)
    {
      // Acts only when att's document still has an attachment, which is asserted to be att itself.
      // Pending changes are cleared and the attached entry removed. In the master process only,
      // att is parked in the detached map. The CAD-database mapping is removed, and model info is
      // reset only in the master process with bRemoveFromRevit.
      SteelAttDocument attachments = GetAttachments(att.RvtDoc);
      if (null != attachments)
      {
        SCAssert.Assert(att == attachments, "Revit model extension error: removing incorrect external model");
        SteelDwgServices.Instance.Changes.ClearChanges(att.RvtDoc);
        _attachedModels.Remove(att.RvtDoc);

        // Relink is available only for master process
        bool bIsMaster = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess();
        if (bIsMaster)
        {
          _detachedModels.Add(att.RvtDoc, att);
        }

        if (null != att.Db && null != att.Db.CADDatabase)
        {
          _cadDb2RvtDoc.Remove(att.Db.CADDatabase.Internal);
        }


        if (bIsMaster && bRemoveFromRevit) // Clean only for drop
        {
          SteelModelInfo si = SteelModelInfo.Instance(att.RvtDoc);
          si.Reset(att.RvtDoc);
        }
      }
    }

    /// <summary>
    /// Refuses, with an assertion and no change, when the document already has an attachment.
    /// Otherwise it restores both map entries, empties the detached map and writes the attachment's
    /// model id back into model info.
    /// </summary>
    internal void RelinkExtModel(SteelAttDocument att)
    {
      SteelAttDocument attachments = GetAttachments(att.RvtDoc);
      if (attachments != null)
      {
        SCAssert.Assert(false, "Revit model extension error: trying to reconnect second ext model to a document");
        return;
      }

      _attachedModels.Add(att.RvtDoc, att);
      _cadDb2RvtDoc.Add(att.Db.CADDatabase.Internal, att.RvtDoc);

      _detachedModels.Clear();

      SteelModelInfo si = SteelModelInfo.Instance(att.RvtDoc);
      si.ExtModelId = att.ExtModelId;
    }

    /// <summary>
    /// Raises AttachmentsClosing while the attachment is still registered. It then unlinks the
    /// attachment without resetting model info, closes its DWG, clears pending changes and deletes
    /// the temporary DWG. The file path is captured before unlinking.
    /// </summary>
    internal void CloseAttachedModel(Document doc)
    {
      SteelAttDocument attToClose = GetAttachments(doc);
      if (attToClose != null)
      {
        if (AttachmentsClosing != null)
        {
          AttachmentsClosing(attToClose);
        }

        string strTempModelFileToDelete = attToClose.ExtModelFilePath;
        UnlinkExtModel(attToClose, false);
        SteelDwgServices.Instance.CloseDwg(attToClose);

        SteelDwgServices.Instance.Changes.ClearChanges(doc);

        if (File.Exists(strTempModelFileToDelete))
        {
          try
          {
            File.Delete(strTempModelFileToDelete);
          }
          catch (Exception err)
          {
            SCAssert.Assert(false, "Revit model extension error: unable to erase dwg temporary file: "
              + err.Message);
          }
        }
      }
    }

    /// <summary>
    /// Creates and registers a fresh attachment, loads the DWG into it, and records the returned
    /// model id in both the attachment and SteelModelInfo. Returns that id, or an empty string when
    /// an attachment already exists or loading fails.
    /// </summary>
    internal string RegisterExtModel(Document doc, string dwgFileName)
    {
      string strExtModelId = "";
      SteelAttDocument attachments = GetAttachments(doc);
      if (null == attachments)
      {
        attachments = new SteelAttDocument(doc);
        _attachedModels.Add(doc, attachments);
        _detachedModels.Clear();
        // Registering a new model clears the open and linked-project-open sync flags.
        SteelModelSyncState.DuringOpen = false;
        SteelModelSyncState.DuringLinkProjectOpen = false;

        SteelModelSyncState.DocumentOpened(doc);

      }
      else
      {
        SteelModelSyncState.Add(doc);
        SCAssert.Assert(false, "Revit model extension error: an external model is already attached to this revit model. Only one attachment i ssupported right now.");
        return strExtModelId;
      }

      // The attachment is already in _attachedModels when LoadDwg runs. A blank id shows a
      // message, and CloseAttachedModel then removes the entry again.
      strExtModelId = SteelDwgServices.Instance.LoadDwg(attachments, dwgFileName, "");

      if (!string.IsNullOrWhiteSpace(strExtModelId))
      {
        attachments.ExtModelId = strExtModelId;

        SteelModelInfo edi = SteelModelInfo.Instance(doc);

        edi.ExtModelId = strExtModelId;

        _cadDb2RvtDoc.Add(attachments.Db.CADDatabase.Internal, doc);

        if (AttachmentsLoaded != null)
        {
          AttachmentsLoaded(attachments);
        }

        return (strExtModelId);
      }
      else
      {
        MessageBox.Show("Revit model extension error: Unable to load selected model.");
        CloseAttachedModel(doc);
      }

      return (strExtModelId);

    }

    /// <summary>
    /// Drains queued tasks first, so their results are in the saved data. It then stores the full
    /// sharable snapshot and the incremental changes. Returns false only when saving threw; a
    /// document without an attachment reports true.
    /// </summary>
    internal bool SaveAttachedModel(Document doc)
    {
      bool bRetVal = true;
      SteelAttDocument attachments = GetAttachments(doc);
      if (attachments != null)
      {
        TasksQueue tasks = attachments.Tasks;
        if (tasks.Any())
        {
          ExecuteAllTasks(doc);
        }

        string extModelId = attachments.ExtModelId;

        try
        {
          // Save up to date full model data to rvt
          SaveModelData2Rvt(doc, SteelModelFlavour.UpToDateSharableModelData);


          // Save incremental changes storage
          SaveIncrementalChanges(doc);
        }
        catch (Exception ex)
        {
          SCAssert.Assert(false, "Revit model extension error: error saving attachments: " + ex.Message);
          bRetVal = false;
        }
      }
      return (bRetVal);
    }

    /// <summary>
    /// Returns true whenever model info holds a non-blank external model id. It also proposes a
    /// random .dwg path in the temp folder; the file itself is not created here.
    /// </summary>
    internal bool GetAttachmentFileInfo(Document doc, out string strExtModelId, out string strFullFilePath)
    {
      bool bRetVal = false;
      strExtModelId = "";
      strFullFilePath = "";

      SteelModelInfo steelModelInfo = SteelModelInfo.Instance(doc);
      if (null != steelModelInfo)
      {
        strExtModelId = steelModelInfo.ExtModelId;
      }

      if (!string.IsNullOrWhiteSpace(strExtModelId))
      {
        // Create a file with random name
        string strTempFolder = Path.GetTempPath();
        // Up to three random names are tried. If the first name is free, the loop breaks with
        // nTrials at 3. If all three exist, nTrials reaches 0, the assertion fires, and the last
        // name is still returned.
        int nTrials = 3;
        do
        {
          string strUniqueId = Guid.NewGuid().ToString();
          strFullFilePath = strTempFolder + strUniqueId + ".dwg";
          if (!File.Exists(strFullFilePath))
          {
            break;
          }
        } while (--nTrials > 0);

        SCAssert.Assert(nTrials > 0, "Revit model extension error: Unable to create unique temporary dwg name");
        bRetVal = true;
      }
      return bRetVal;
    }

    /// <summary>
    /// Saves the attachment's DWG to a temporary file, reads back its bytes and hash, and stores
    /// them under the given flavour. Nothing is stored when the bytes are null or the hash is
    /// Guid.Empty. The temporary file is disposed when the using block ends.
    /// </summary>
    internal void SaveModelData2Rvt(Document doc, SteelModelFlavour flavour)
    {
      SteelAttDocument attachments = Instance.GetAttachments(doc);
      if (null != attachments)
      {
        SteelModelInfo steelModelInfo = SteelModelInfo.Instance(doc);
        if (null != steelModelInfo)
        {
          using (TemporaryFile strSaveDwg = SteelDwgServices.SafeSaveDwg(attachments))
          {
            if (!string.IsNullOrWhiteSpace(strSaveDwg.FilePath))
            {
              byte[] modelData = null;
              Guid dataHash;
              SteelModelUtilities.GetModelDataFromFile(strSaveDwg.FilePath, out modelData, out dataHash);

              if (modelData != null && Guid.Empty != dataHash)
              {
                using (MarshalBufferManager pinnedModelData = new MarshalBufferManager(modelData))
                {
                  steelModelInfo.SetExtModelData(flavour,
                    pinnedModelData.Buffer, pinnedModelData.BufferSize, dataHash);
                }
              }
            }
            else
            {
              SCAssert.Assert(false, "Revit model extension error: error saving attached dwg file: " + attachments.ExtModelId);
            }
          }
        }
      }
    }

    /// <summary>
    /// For workshared or cloud documents, this stores the in-memory local increment in model info.
    /// A null increment, or one without binary data, resets the stored local changes. For other
    /// documents the in-memory increment is dropped. It asserts that no reported changes are still
    /// unapplied.
    /// </summary>
    private void SaveIncrementalChanges(Document doc)
    {
      SteelModelInfo edi = SteelModelInfo.Instance(doc);
      if (null != edi)
      {
        SteelAttDocument attachments = Instance.GetAttachments(doc);

        SCAssert.Assert(null != attachments, "");
        if (null == attachments)
          return;

        SCAssert.Assert(!(SteelDwgServices.Instance.Changes.AnyChanges(attachments.ExtModelId)), // served now!
                        "Revit model extension error: we have unsaved and unapplied changes ");

        if (doc.IsWorkshared || doc.IsModelInCloud)
        {
          SteelModelChangesIncrement localChanges = attachments.ModelChanges;
          if (null != localChanges)
          {
            byte[] idataArr = localChanges.GetBinaryData();
            if (null != idataArr && idataArr.Length > 0)
            {
              using (var buffMgt = new MarshalBufferManager(idataArr))
              {
                edi.SetExtModelLocalChangesIncrement(localChanges.Id, buffMgt.Buffer, buffMgt.BufferSize);
              }
            }
            else
            {
              // simply reset - we don't have any changes
              edi.ResetLocalIncrementalChanges();
            }
          }
          else
          {
            // simply reset - we don't have any changes
            edi.ResetLocalIncrementalChanges();
          }
        }
        else
        {
          // Changes were synced to STC - no need to continue modifying Tfas
          attachments.ModelChanges = null;
        }
      }
    }

    /// <summary>
    /// Brings the model up to the central version. Nothing happens unless the stored increment
    /// count exceeds nAlreadySyncdChanges. The local increment is stored, the attachment closed,
    /// and the newer increments reloaded as extra changes. Example: five increments with three
    /// already synced collects 3 and 4; with no local snapshot, BuildAttachment replays 0 to 2
    /// first. Returns true when the reload produced an attachment.
    /// </summary>
    internal bool ReloadLatest(Document doc, string strCentralExtModelId, int nAlreadySyncdChanges)
    {
      bool bRetVal = false;

      SteelModelSyncState stateInfo = SteelModelSyncState.Instance(doc);
      if (null != stateInfo)
      {
        stateInfo.DuringSTC = true;
      }

      SteelModelInfo edi = SteelModelInfo.Instance(doc);
      if (null != edi)
      {
        int nIncrementCount = edi.GetExtModelChangesIncrementsCount();
        if (nIncrementCount > nAlreadySyncdChanges)
        {
          edi.ExtModelId = strCentralExtModelId;

          SteelAttDocument attachments = Instance.GetAttachments(doc);
          SteelModelChangesIncrement localChanges = null;
          bool bIsJustLinked = true;
          if (null != attachments)
          {
            bIsJustLinked = false;

            // The local increment is detached from the attachment and resolved into model info
            // before the close, so it survives the reload.
            localChanges = attachments.ModelChanges;
            attachments.ModelChanges = null;
            if (null != localChanges)
            {
              localChanges.ResolveChanges(doc, false);
              byte[] idataArr = localChanges.GetBinaryData();
              if (null != idataArr)
              {
                using (var buffMgt = new MarshalBufferManager(idataArr))
                {
                  edi.SetExtModelLocalChangesIncrement(localChanges.Id, buffMgt.Buffer, buffMgt.BufferSize);
                }
              }
              else
              {
                edi.ResetLocalIncrementalChanges();
              }
            }
            else
            {
              edi.ResetLocalIncrementalChanges();
            }

            CloseAttachedModel(doc);
          }

          SteelModelChangesIncrement changes = new SteelModelChangesIncrement();
          // Collects only increments not yet synced. An increment whose size is zero or whose
          // extraction fails is skipped.
          for (int i = nAlreadySyncdChanges; i < nIncrementCount; ++i)
          {
            int nSize = edi.GetExtModelChangesIncrementSize(i);
            if (0 < nSize)
            {
              using (var buffMgt = new MarshalBufferManager(nSize))
              {
                if (edi.GetExtModelChangesIncrement(i, buffMgt.Buffer, buffMgt.BufferSize))
                {
                  SteelModelChangesIncrement ic = new SteelModelChangesIncrement(buffMgt.GetBytes());
                  changes.AddChanges(ic);
                }
              }
            }
          }

          SteelModelSyncState.DuringOpen = true;
          // reload and apply changes
          LoadAttachedModel(doc, SteelModelFlavour.UpToDateLocalModelData, nAlreadySyncdChanges, changes);

          attachments = Instance.GetAttachments(doc);
          if (attachments != null)
          {
            // NewlyCreated is true only when no attachment existed before this call.
            attachments.NewlyCreated = bIsJustLinked;
            // update local data
            SaveModelData2Rvt(doc, SteelModelFlavour.UpToDateLocalModelData);
            localChanges = null;
            int nLocalIncrementSize = edi.GetExtModelLocalChangesIncrementSize();
            if (nLocalIncrementSize > 0)
            {
              using (var buffMgt = new MarshalBufferManager(nLocalIncrementSize))
              {
                bool bExtract = edi.GetExtModelLocalChangesIncrement(buffMgt.Buffer, nLocalIncrementSize);
                localChanges = new SteelModelChangesIncrement(buffMgt.GetBytes());
              }
            }

            // The stored local increment is reapplied on top of the reloaded model and is finally
            // kept as the attachment's ModelChanges.
            if (localChanges != null)
            {
              localChanges.ApplyTo(attachments);
            }

            SteelModelSyncState.DuringOpen = false;

            SteelDwgServices.Instance.Changes.ClearChanges(doc);
            attachments.ModelChanges = null;

            // reload notches and cuts
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearSubElementsCacheForExternalEntities(doc, new List<Guid>());
            attachments.SubelementsInfo.ResetAll();

            // Force complete family instance update
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc,
              new HashSet<ElementId>(), new HashSet<ElementId>());
          }
          else
          {
            SCAssert.Assert(false, "Revit model extension error: reopen Steel model failed");
          }

          if (attachments != null)
          {
            attachments.ModelChanges = localChanges;
            bRetVal = true;
          }
          else
          {
            SCAssert.Assert(false, "Revit model extension error: STC failed");
          }
        }
      }
      return bRetVal;
    }

    /// <summary>
    /// Drains tasks, then moves the in-memory increment into model info for check-in. Returns true
    /// only when there was an increment with changes. In every other case the stored local changes
    /// are reset and false is returned. The attachment's ModelChanges is null afterwards.
    /// </summary>
    internal bool PrepareForCheckin(Document doc)
    {
      bool bRetVal = false;

      SteelModelInfo edi = SteelModelInfo.Instance(doc);
      if (null != edi)
      {
        SteelAttDocument attachments = Instance.GetAttachments(doc);
        if (attachments != null)
        {
          ExecuteAllTasks(doc);
          TasksQueue tasks = attachments.Tasks;
          // ExecuteAllTasks should have emptied the queue; any task left over only triggers an
          // assertion.
          if (null != tasks && tasks.Any())
          {
            SCAssert.Assert(false, "Revit model extension error: we should not have queued tasks at this point");
          }

          SteelModelChangesIncrement increment = attachments.ModelChanges;
          attachments.ModelChanges = null;
          if (null != increment)
          {
            if (increment.AnyChanges())
            {
              bRetVal = true;

              increment.ResolveChanges(doc, false);
              byte[] idataArr = increment.GetBinaryData();
              if (null != idataArr)
              {
                using (var buffMgt = new MarshalBufferManager(idataArr))
                {
                  edi.SetExtModelLocalChangesIncrement(increment.Id, buffMgt.Buffer, buffMgt.BufferSize);
                }
              }
              else
              {
                edi.ResetLocalIncrementalChanges();
              }
            }
            else
            {
              edi.ResetLocalIncrementalChanges();
            }
            attachments.ModelChanges = null;

          }
          else
          {
            edi.ResetLocalIncrementalChanges();
          }
        }
      }

      return bRetVal;
    }

    /// <summary>
    /// After check-in, refreshes the stored local-flavour snapshot from the attached model.
    /// </summary>
    internal void CheckinEnded(Document doc)
    {
      SteelModelInfo edi = SteelModelInfo.Instance(doc);
      if (null != edi)
      {
        SteelAttDocument attachments = Instance.GetAttachments(doc);
        if (attachments != null)
        {
          SaveModelData2Rvt(doc, SteelModelFlavour.UpToDateLocalModelData);
        }
      }
    }

    /// <summary>
    /// Rebuilds the attached map, keeping only entries whose Document is still valid. The detached
    /// map and the CAD-database map are left unchanged.
    /// </summary>
    internal void RemoveInvalidAttachementsEntries()
    {
      var newData = new Dictionary<Document, SteelAttDocument>();
      foreach (var kvp in _attachedModels)
      {
        if (kvp.Key.IsValidObject)
        {
          newData.Add(kvp.Key, kvp.Value);
        }
      }
      _attachedModels = newData;
    }

    /// <summary>
    /// Gates task execution in Idling's debug mode; ResetDebugTimer restarts it.
    /// </summary>
    private DelayedTaskExecutionTimer _debugTimer = new DelayedTaskExecutionTimer(5000);

    internal void ResetDebugTimer()
    {
      _debugTimer.Reset();
    }
  }
}
