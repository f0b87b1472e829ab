/*
 * Coordinates copying and pasting of steel fabrication data between Revit documents through a
 * single shared instance. On copy, it keeps the Revit elements that carry an external handle,
 * gathers their AutoCAD representation entities plus related connection objects, and writes them
 * with Wblock into a separate database. That database is held in a CopyPasteDataEx stored per cut
 * Guid. On paste, BeforePasteElements makes sure attachments exist and sets DuringPaste.
 * OnPasteElements then registers old-to-new element ids and inserts the copied database, capturing
 * the id mapping through an ObjectsInserted handler. The _data dictionary and CurrentCutId are the
 * state shared by all these calls, and OnCutWillBeDestroyed removes a cut's entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AdvanceSteel.DocumentManagement;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.Modelling;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTask;
using Autodesk.AdvanceSteel.CADLink.SketchItems;
using Autodesk.AdvanceSteel.CADLink;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcBr = Autodesk.AutoCAD.BoundaryRepresentation;

using ASCADLink = Autodesk.AdvanceSteel.CADLink.Database;
using Document = Autodesk.Revit.DB.Document;

namespace Autodesk.SteelConnectionsDB
{
   /// <summary>
   /// Keeps one CopyPasteDataEx per cut Guid plus the current cut id, which GetCurrentCopyPasteData
   /// uses to resolve data for most operations; the private constructor leaves the static _instance
   /// as the only object.
   /// </summary>
   internal class CopyPasteManagerEx
   {
      private CopyPasteManagerEx()
      { }

      public static CopyPasteManagerEx Instance
      {
         get { return _instance; }
      }

      /// <summary>
      /// Guid.Empty is never looked up and yields false; any other id is true only while
      /// CreateCopyPasteData has stored it and OnCutWillBeDestroyed has not removed it.
      /// </summary>
      public bool HasCutting(Guid cutId)
      {
         bool bHasCutting = false;
         if (cutId != Guid.Empty)
         {
            bHasCutting = _data.ContainsKey(cutId);
         }
         return bHasCutting;
      }

      public void OnCopyElements(Document sourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId)
      {
         // no previous state is needed for copy operation
         SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
         // Nothing is recorded when the source document has no attachments or the copied set is
         // empty.
         if (attachments != null && arrIdsCopied.Count > 0)
         {
            SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");

            // we should be sure that SynchronizeFabricationData active task executed so
            // we will have the latest fabrication data synchronized
            SteelModelManager.Instance.ExecuteAllTasks(sourceDoc, true);
            // DuringCopy brackets the collection and Wblock steps and is cleared again once they
            // finish.
            SteelModelSyncState.Instance(sourceDoc).DuringCopy = true;

            // Set before CreateCopyPasteData so that later calls through GetCurrentCopyPasteData
            // resolve to this cut.
            Instance.CurrentCutId = cutId;
            List<ElementId> comItemsIds = new List<ElementId>();
            // Filters the copied ids down to those with a non-blank external handle; for example,
            // five copied elements of which two are linked leave two ids in comItemsIds.
            foreach (ElementId elemId in arrIdsCopied)
            {
               RvtExtLink ExtLink = attachments.RevitLink;
               if (ExtLink != null)
               {
                  string ASdbHandleCurElemVal = ExtLink.GetExtHandle(elemId);
                  if (!string.IsNullOrWhiteSpace(ASdbHandleCurElemVal))
                  {
                     comItemsIds.Add(elemId);
                  }
               }
            }
            // Material ids are gathered for the whole source document, not only the selection, so
            // the copy data can map every original material id to its unique id.
            var rvtMaterialsIds = SteelElementProperties.GetAllRevitMaterialsIds(sourceDoc);
            // If no copied element is linked, no entry is created for cutId here, so unless one
            // already exists HasCutting stays false and CanPasteElements refuses the paste.
            if (comItemsIds.Count > 0)
            {
               CopyPasteDataEx cpData = Instance.CreateCopyPasteData(cutId);
               Instance.CopyToClipboard(sourceDoc, comItemsIds, rvtMaterialsIds, cpData);
            }
            SteelModelSyncState.Instance(sourceDoc).DuringCopy = false;
         }
      }

      /// <summary>
      /// Each pair maps a source id (key) to the pasted id in the target document (value); elements
      /// with steel properties are registered as elements, Revit materials as materials, and
      /// anything else is ignored.
      /// </summary>
      private void RegisterPastedElems(Document doc, IDictionary<ElementId, ElementId> idsMap)
      {
         foreach (KeyValuePair<ElementId, ElementId> idsPair in idsMap)
         {
            Element elementPasted = doc.GetElement(idsPair.Value);
            SteelElementProperties elemProps = SteelElementProperties.GetSteelElementProperties(elementPasted);
            if (elemProps != null)
            {
               GetCurrentCopyPasteData().RegisterPastedElement(idsPair.Key, idsPair.Value);
            }
            else if (elementPasted is Autodesk.Revit.DB.Material matPasted)
            {
               GetCurrentCopyPasteData().RegisterPastedMaterial(idsPair.Key, idsPair.Value);
            }
         }
      }

      /// <summary>
      /// Paste is refused for a null document, for a cut with no stored data, or when a UI proxy
      /// exists and reports the target in sketch mode.
      /// </summary>
      public bool CanPasteElements(Document targetDoc, System.Guid cutId)
      {
         if (targetDoc == null)
         {
            return false;
         }
         if (!Instance.HasCutting(cutId))
         {
            return false;
         }

         if (SteelModelManager.Instance.UIProxy != null &&
             SteelModelManager.Instance.UIProxy.IsInSketchMode(targetDoc))
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Prepares the paste: when the target has no attachments, fabrication data is added first.
      /// DuringPaste and CurrentCutId are set only if attachments are then available.
      /// </summary>
      public void BeforePasteElements(Document targetDoc, Guid cutId)
      {
         if (!CanPasteElements(targetDoc, cutId))
         {
            return;
         }

         SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(targetDoc);

         if (attachments == null)
         {
            // fabrication data could be added on paste
            attachments = TryToAddfabricationDataOnPaste(targetDoc, cutId);
         }

         if (attachments != null)
         {
            SteelModelSyncState.Instance(targetDoc).DuringPaste = true;
            Instance.CurrentCutId = cutId;
         }
      }

      public void OnPasteElements(Document targetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap)
      {
         if (!CanPasteElements(targetDoc, cutId))
         {
            return;
         }

         // 1. Handle Revit elements
         SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");
         SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(targetDoc);
         if (attachments != null)
         {
            // Note that in OnPasteElementsFinalized we can rely only on the pasted ASObject, we cannot access the SteelElementProperties, because
            // they are not created yet (all Revit operations with fabrication data see OnElementAdded will be executed after Revit fires OnPasteFinalized;

            HandlePastedRvtElements(targetDoc, idsMap);

            // After the copied database is inserted, the steel document's current database is
            // pointed back at the target attachments' database.
            attachments.ASDoc.CurrentDatabase = attachments.Db;

            // synchronize
            SteelModelSyncState.Instance(targetDoc).DuringPaste = false;
         }
      }
      /// <summary>
      /// An empty guid map returns at once. Otherwise a PasteDbUtl is created on first use, and
      /// from then on IsReplaceDummyParentsActive reports true for the current cut.
      /// </summary>
      public void OnReplaceDummyParents(Document targetDoc, ElementId elemId, bool accepted, IDictionary<Guid, Guid> guidMap)
      {
         if (guidMap.Count() == 0)
         {
            return;
         }
         if (GetCurrentCopyPasteData().PasteUtil == null)
         {
            GetCurrentCopyPasteData().PasteUtil = new PasteDbUtl();
         }
         GetCurrentCopyPasteData().PasteUtil.OnReplaceDummyParents(targetDoc, elemId, accepted, guidMap);
      }

      public void AfterReplaceDummyParents(Document targetDoc)
      {
         // Runs only during the replace-dummy-parents stage, that is, after OnReplaceDummyParents
         // has created a PasteUtil for the current cut.
         if (!IsReplaceDummyParentsActive())
         {
            return;
         }

         CopyPasteDataEx cpData = GetCurrentCopyPasteData();
         if (cpData == null)
         {
            return;
         }

         // We don't want to execute other tasks from the queue (because they can add actions and we want to execute 
         // only what we queued for paste).
         bool executeTasks = false;
         SteelModelManager.Instance.ExecuteAllTasks(targetDoc, executeTasks);

         cpData.AfterReplaceDummyParents(targetDoc);
      }

      /// <summary>
      /// Lets the cut's data release its resources through OnRemoveCutting before removing the
      /// entry; unknown ids are ignored. If the current cut is destroyed, CurrentCutId goes back to
      /// Guid.Empty.
      /// </summary>
      public void OnCutWillBeDestroyed(Guid cutId)
      {
         CopyPasteDataEx cpData = null;
         if (_data.TryGetValue(cutId, out cpData))
         {
            cpData.OnRemoveCutting();
            _data.Remove(cutId);
            if (CurrentCutId == cutId)
            {
               CurrentCutId = Guid.Empty;
            }
         }
      }

      /// <summary>
      /// Indexer assignment replaces any existing entry for the same cutId without calling
      /// OnRemoveCutting on the old one.
      /// </summary>
      private CopyPasteDataEx CreateCopyPasteData(Guid cutId)
      {
         CopyPasteDataEx newCPData = new CopyPasteDataEx();
         _data[cutId] = newCPData;
         return newCPData;
      }

      public void HandlePastedRvtElements(Document targetDoc, IDictionary<ElementId, ElementId> idsMap)
      {
         CopyPasteDataEx cpData = GetCurrentCopyPasteData();

         if (cpData == null)
         {
            SCAssert.Assert(false, "No CopyPasteData object");
            return;
         }

         // A null CopyDb means nothing was written by Wblock, so neither id registration nor the
         // database insert happens.
         if (cpData.CopyDb == null)
         {
            // there is nothing copied
            return;
         }

         // Ids are registered before the insert so the pasted elements are known when the copied
         // objects are remapped; exceptions are passed to the assert and swallowed.
         try
         {
            RegisterPastedElems(targetDoc, idsMap);

            PasteFromClipboard(targetDoc, cpData);
         }
         catch (System.Exception ex)
         {
            SCAssert.Assert(false, ex);
         }

      }

      /// <summary>
      /// The ASObjects related to the copied Revit elements are copied to copyDb, which is
      /// inserted in the target document on paste.
      /// </summary>
      /// <param name="sourceDoc"> revit document were we copy current selection</param>
      /// <param name="copiedElems">selected revit elements where user wants to copy</param>
      /// <param name="rvtMaterials">revit materials of the source document</param>
      /// <param name="cpData">the object that hold copyDb which is later used to insert fabrication objects on target document</param>
      public void CopyToClipboard(Document sourceDoc, IList<ElementId> copiedElems, IList<ElementId> rvtMaterials, CopyPasteDataEx cpData)
      {
         // An empty list returns before any transaction or copy data initialisation.
         if (copiedElems.Count == 0)
         {
            return;
         }

         // Handles, material ids and the Wblock are all read inside one read-only fabrication
         // transaction on the source document.
         using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(sourceDoc))
         {
            cpData.InitOrigId2OrigHandle(sourceDoc, copiedElems);
            cpData.InitOrigMatId2OrigUniqueId(sourceDoc, rvtMaterials);

            // Wblock needs an ObjectIdCollection, so the ids from GetAcadEntsIds are copied into
            // one.
            ICollection<ObjectId> acdbObjectIds = GetAcadEntsIds(sourceDoc, copiedElems).ToList();
            ObjectIdCollection acBlockCopyPasteSelection = new ObjectIdCollection();

            foreach (ObjectId acDbObjId in acdbObjectIds)
            {
               acBlockCopyPasteSelection.Add(acDbObjId);
            }

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (attachments != null)
            {
               try
               {
                  // Writes the selected entities into a new database relative to the origin; if
                  // this throws, CopyDb is not assigned and HandlePastedRvtElements later skips
                  // the paste.
                  cpData.CopyDb = HostApplicationServices.WorkingDatabase.Wblock(acBlockCopyPasteSelection, Point3d.Origin);
               }
               catch (System.Exception ex)
               {
                  SCAssert.Assert(false, ex);
               }
            }
         }
      }

      public void PasteFromClipboard(Document targetDoc, CopyPasteDataEx cpData)
      {
         // should complete all tasks from queue first, as long as nothing
         // in copydb should get modified (so the transaction would be messed up)
         bool executeTasks = true;
         // Queued tasks run with executeTasks true before the insert, unlike
         // AfterReplaceDummyParents, which passes false.
         SteelModelManager.Instance.ExecuteAllTasks(targetDoc, executeTasks);

         SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(targetDoc);
         if (attachments != null)
         {
            using (FabricationTransaction tempTrans = new FabricationTransaction(
                 targetDoc, false, "Paste fabrication data", true, false))
            {
               // Temporary we need to avoid Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase.WDBObjectsInserted() event
               // otherwise the IdMapEvent we register it will not have the final map
               // Another solution would have been to disable Import event, but we need it to initialize some dictionaries
               OpenDatabase db = attachments.Db;
               // The handler is static and reads data through GetCurrentCopyPasteData, so
               // CurrentCutId must still point at this cut; because Insert exceptions are caught,
               // the handler is always unsubscribed afterwards.
               db.ObjectsInserted += AcadEvent_PasteDb_Handler;
               try
               {
                  if (cpData.CopyDb != null)
                  {
                     // The identity matrix keeps copied coordinates unchanged, and the true flag
                     // preserves the source database, leaving CopyDb usable for later pastes of
                     // the same cut.
                     HostApplicationServices.WorkingDatabase.Insert(Matrix3d.Identity, cpData.CopyDb, true);
                  }
               }
               catch (System.Exception ex)
               {
                  SCAssert.Assert(false, ex);
               }
               db.ObjectsInserted -= AcadEvent_PasteDb_Handler;

               // The old-to-new uid map filled by the handler is handed to the transaction before
               // external ids are remapped and the transaction commits.
               tempTrans.OldNewObjectsDictionary = cpData.CopyPasteUidsMap;
               cpData.RemapExtObjectIdForPastedElem(targetDoc);

               tempTrans.Commit();
            }

            // Purging runs after the fabrication transaction has been committed and disposed.
            attachments.PurgeASModel();
         }
      }

      /// <summary>
      /// Adds fabrication data only for a known cut; the finally block resets DuringPaste whenever
      /// no attachments were obtained, whether the add threw or returned nothing.
      /// </summary>
      private SteelAttDocument TryToAddfabricationDataOnPaste(Document TargetDoc, Guid cutId)
      {
         SteelAttDocument attachments = null;

         if (Instance.HasCutting(cutId))
         {
            try
            {
               // Creation of fabrication data before paste (AcDbBlockReferences will be added to target document)
               FabricationDataHelper.AddFabricationData(TargetDoc, null, false, false);
               attachments = SteelModelManager.Instance.GetAttachments(TargetDoc);
               SCAssert.Assert(attachments != null, "Cannot add fabrication data!");
               SteelModelSyncState.Instance(TargetDoc).DuringPaste = true;
            }
            catch (System.Exception ex)
            {
               SCAssert.Assert(false, ex);
            }
            finally
            {
               if (attachments == null)
               {
                  SteelModelSyncState.Instance(TargetDoc).DuringPaste = false;
               }
            }
         }

         return attachments;
      }

      /// <summary>
      /// Works in three phases: Revit ids to external ids, then external ids to steel objects plus
      /// their related objects, then each object's representation id to an AutoCAD ObjectId.
      /// </summary>
      private ICollection<ObjectId> GetAcadEntsIds(Document doc, ICollection<ElementId> elemIds)
      {
         List<ObjectId> acdbObjectIds = new List<ObjectId>();

         List<ExtObjectId> externalObjsIds = new List<ExtObjectId>();
         foreach (var elemId in elemIds)
         {
            Element elem = doc.GetElement(elemId);
            SCAssert.Assert(elem != null, "Cannot open the Revit element !");
            if (elem != null)
            {
               ExtObjectId externalId = elem.GetExtObjectId(doc);
               SCAssert.Assert(externalId != null, "The external object id is null !");
               if (externalId != null)
               {
                  externalObjsIds.Add(externalId);
               }
            }
         }

         if (externalObjsIds.Count == 0)
         {
            return acdbObjectIds;
         }

         List<FilerObject> filerObjectsToCopy = new List<FilerObject>();
         foreach (var extObjId in externalObjsIds)
         {
            FilerObject filerObj = SteelModelManager.Instance.GetASObject(doc, extObjId);
            if (filerObj != null)
            {
               // Related objects are fetched so that the children of a copied connection or
               // template travel with it.
               List<FilerObject> filerObjList = new List<FilerObject> { filerObj };

               // If a custom connection or template is selected for copy and we don't copy its children, then on paste because of the
               // regeneration they will be removed and will be recreated as recompute elements.

               filerObjectsToCopy.AddRange(CloneController.GetRelatedObjects(filerObjList));
            }
         }

         // Handles are collected into a set, so a related object shared by several selected items
         // is added only once in the second loop.
         HashSet<string> customConnectionRelatedHandles = new HashSet<string>();
         foreach (var filerObj in filerObjectsToCopy)
         {
            customConnectionRelatedHandles.Add(filerObj.Handle);
         }

         if (externalObjsIds.Count > 0)
         {
            foreach (var externalObjId in externalObjsIds)
            {
               FilerObject filerObjOwner = SteelModelManager.Instance.GetASObject(doc, externalObjId);
               SCAssert.Assert(filerObjOwner != null, "Cannot open the AS filer object !");
               if (filerObjOwner != null)
               {
                  // Objects without a representation id contribute nothing; others are converted
                  // through AsOldId into an AutoCAD ObjectId.
                  var reprId = DatabaseManager.GetReprId(filerObjOwner);
                  if (!reprId.IsNull())
                  {
                     var objId = new ObjectId(reprId.AsOldId());
                     acdbObjectIds.Add(objId);
                  }
               }
            }

            foreach (var customConnHandle in customConnectionRelatedHandles)
            {
               FilerObject conn = SteelModelManager.Instance.GetASObject(doc, customConnHandle);
               SCAssert.Assert(conn != null, "Cannot open the AS filer object !");
               if (conn != null)
               {
                  var reprId = DatabaseManager.GetReprId(conn);
                  if (!reprId.IsNull())
                  {
                     var objId = new ObjectId(reprId.AsOldId());
                     acdbObjectIds.Add(objId);
                  }
               }
            }
         }

         return acdbObjectIds;
      }

      /// <summary>
      /// Receives the id mapping raised while CopyDb is inserted and stores it as copy-to-paste
      /// handles on the current cut's data.
      /// </summary>
      static internal void AcadEvent_PasteDb_Handler(object sender, IdMappingEventArgs args)
      {
         Instance.GetCurrentCopyPasteData().InitCopyHandle2PasteHandle(args);
      }

      /// <summary>
      /// True only when a current cut is set, its data exists, and OnReplaceDummyParents has
      /// created its PasteUtil.
      /// </summary>
      public bool IsReplaceDummyParentsActive()
      {
         if (CurrentCutId == Guid.Empty)
         {
            return false;
         }
         CopyPasteDataEx cpData = null;
         if (!_data.TryGetValue(CurrentCutId, out cpData))
         {
            return false;
         }
         return cpData.PasteUtil != null;
      }

      /// <summary>
      /// Returns null after asserting when the current cut has no entry, for example after
      /// OnCutWillBeDestroyed reset CurrentCutId to Guid.Empty.
      /// </summary>
      public CopyPasteDataEx GetCurrentCopyPasteData()
      {
         CopyPasteDataEx cpData = null;
         if (!_data.TryGetValue(CurrentCutId, out cpData))
         {
            SCAssert.Assert(false, "Current copy/paste data is null !");
         }
         return cpData;
      }

      #region Private_Members
      static private CopyPasteManagerEx _instance = new CopyPasteManagerEx();
      /// <summary>
      /// Owned by the single instance; entries are added by CreateCopyPasteData and removed only by
      /// OnCutWillBeDestroyed.
      /// </summary>
      private Dictionary<Guid, CopyPasteDataEx> _data = new Dictionary<Guid, CopyPasteDataEx>();
      Guid CurrentCutId { get; set; }

      #endregion
   }

   /// <summary>
   /// Plain container whose public list fields all start empty, so callers can add items without
   /// null checks.
   /// </summary>
   internal class CustomConnectionInput
   {
      public List<ASCADLink.ObjectId> _beams = new List<ASCADLink.ObjectId>();
      public List<Beam.eEnd> _beamEnds = new List<Beam.eEnd>();
      public List<ASCADLink.ObjectId> _drivens = new List<ASCADLink.ObjectId>();

      //as objects deleted in the AS file
      public List<ASCADLink.ObjectId> _removedObjs = new List<ASCADLink.ObjectId>();
   };

   /// <summary>
   /// Both Guids start as Guid.Empty, while _binaryData has no initialiser and stays null until
   /// assigned.
   /// </summary>
   internal class CustomTemplateInfo
   {
      public System.Guid _hash = System.Guid.Empty;
      public System.Guid _uid = System.Guid.Empty;
      public byte[] _binaryData;
   };
}
