/*
 * Keeps one CopyPasteDataEx per cut id in a singleton and drives copying steel fabrication data
 * alongside Revit element copy/paste. On copy, it keeps the elements that carry an external
 * handle, writes their drawing entities and related steel objects into a separate database, and
 * records source ids. On paste, BeforePasteElements makes sure the target has fabrication data and
 * marks the cut as current. OnPasteElements then records the pasted ids and inserts the copy
 * database inside a fabrication transaction, remapping ids as it goes. OnReplaceDummyParents and
 * AfterReplaceDummyParents follow, and OnCutWillBeDestroyed releases the cut's data. CurrentCutId
 * is the shared state that picks which data most calls act on.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Document = Autodesk.Revit.DB.Document;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RvtDwgAddon
{
    //////////////////////////////////////////////////////////////////////////

    //! \brief Copy paste methods used by the add-on application.

    class CopyPasteManagerEx
    {
        /// <summary>
        /// Entries are created only when a copy kept at least one element with an external handle,
        /// so HasCutting stays false for cuts without fabrication data.
        /// </summary>
        private Dictionary<Guid, CopyPasteDataEx> _data = new Dictionary<Guid, CopyPasteDataEx>();


        private CopyPasteManagerEx() { }
        private static CopyPasteManagerEx _instance = new CopyPasteManagerEx();

        public static CopyPasteManagerEx Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Set by OnCopyElements and BeforePasteElements and read by GetCurrentCopyPasteData and
        /// IsReplaceDummyParentsActive; paste-stage calls act on whichever cut was set last.
        /// OnCutWillBeDestroyed resets it to Guid.Empty.
        /// </summary>
        private Guid CurrentCutId
        {
            get;
            set;
        }

        /// <summary>
        /// Guid.Empty never counts as a cut.
        /// </summary>
        public bool HasCutting(Guid cutId)
        {
            bool cutBelongs = false;
            if (cutId != Guid.Empty)
            {
                cutBelongs = _data.ContainsKey(cutId);
            }
            return cutBelongs;
        }

        /// <summary>
        /// Does nothing unless the source has steel attachments and at least one id was copied.
        /// Otherwise it executes pending model tasks, sets DuringCopy, keeps only elements with a
        /// non-blank external handle, and copies them with all source material ids into data for
        /// cutId. DuringCopy is cleared at the end.
        /// </summary>
        public void OnCopyElements(Document sourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId)
        {
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (null != attachments && arrIdsCopied.Count > 0)
            {
                SCAssert.Assert(!IsReplaceDummyParentsActive(), "Paste stage should be inactive!");

                SteelModelManager.Instance.ExecuteAllTasks(sourceDoc, true);
                SteelModelSyncState.Instance(sourceDoc).DuringCopy = true;

                // Set before filtering, so it names this cut even when no data ends up stored for
                // it.
                CurrentCutId = cutId;

                // keep only those elements that have an external handle registered

                List<ElementId> arrFabricatedElemIdsCopied = new List<ElementId>();
                foreach (var id in arrIdsCopied)
                {
                    // Read on each pass; when the link is null, no element is kept.
                    RvtExtLink link = attachments.RevitLink;
                    if (link != null)
                    {
                        string handle = link.GetExtHandle(id);
                        // Elements without an external handle have no steel counterpart and are
                        // dropped.
                        if (!String.IsNullOrWhiteSpace(handle))
                        {
                            arrFabricatedElemIdsCopied.Add(id);
                        }
                    }
                }

                // Collects every Revit material id of the source, not only those in use, so any
                // pasted material can be matched back later.
                var rvtMaterials = SteelElementProperties.GetAllRevitMaterialsIds(sourceDoc);

                // With no element kept, no data is created, so HasCutting is false for this cut
                // and later paste calls for it return early.
                if (arrFabricatedElemIdsCopied.Count > 0)
                {
                    var copyData = CreateCopyPasteData(cutId);
                    CopyToClipboard(sourceDoc, arrFabricatedElemIdsCopied, rvtMaterials, copyData);
                }

                SteelModelSyncState.Instance(sourceDoc).DuringCopy = false;
            }
        }

        /// <summary>
        /// Sorts Revit's original→pasted pairs. A pair is stored as an element when the pasted
        /// element has steel properties, otherwise as a material when the pasted element is a
        /// Material; all other pairs are ignored. Both go into the current cut's data.
        /// </summary>
        private void RegisterPastedElems(Document doc, IDictionary<ElementId, ElementId> idsMap)
        {
            foreach (var idPair in idsMap)
            {
                Element elem = doc.GetElement(idPair.Value);
                SteelElementProperties esp = SteelElementProperties.GetSteelElementProperties(elem);
                if (null != esp)
                {
                    GetCurrentCopyPasteData().RegisterPastedElement(idPair.Key, idPair.Value);
                }
                else
                {
                    if (elem is Material)
                    {
                        //Create map between original and pasted material
                        GetCurrentCopyPasteData().RegisterPastedMaterial(idPair.Key, idPair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Paste handling goes ahead only for a non-null document, a cut with stored data, and a
        /// target not in sketch mode; when UIProxy is null, the sketch-mode check is skipped.
        /// </summary>
        public bool CanPasteElements( Document targetDoc, Guid cutId )
        {
            if (null == targetDoc)
            {
                return false;
            }

            if (!Instance.HasCutting(cutId))
            {
                return false;
            }

            if (SteelModelManager.Instance.UIProxy != null)
            {
                if (SteelModelManager.Instance.UIProxy.IsInSketchMode(targetDoc))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If the target has no steel attachments, it tries to add fabrication data. DuringPaste is
        /// set and the cut made current only when attachments exist afterwards; otherwise
        /// CurrentCutId keeps its previous value.
        /// </summary>
        public void BeforePasteElements( Document targetDoc, Guid cutId )
        {
            if (!CanPasteElements(targetDoc, cutId))
            {
                return;
            }

            var attachments = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (null == attachments)
            {
                attachments = TryToAddfabricationDataOnPaste(targetDoc, cutId);
            }

            if (null != attachments)
            {
                SteelModelSyncState.Instance(targetDoc).DuringPaste = true;
                CurrentCutId = cutId;
            }
        }

        /// <summary>
        /// Records pasted ids and inserts the copied steel data. It then points the steel document
        /// back at its own database, since the insertion may have changed it, and clears the
        /// DuringPaste flag set in BeforePasteElements.
        /// </summary>
        public void OnPasteElements( Document targetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap )
        {
            if (!CanPasteElements(targetDoc, cutId))
            {
                return;
            }

            SCAssert.Assert( !IsReplaceDummyParentsActive(), "Paste stage should be inactive!" );

            var attachments = SteelModelManager.Instance.GetAttachments( targetDoc );
            if (null != attachments)
            {
                HandlePastedRvtElements(targetDoc, idsMap);

                // Reset initial current DB
                attachments.ASDoc.CurrentDatabase = attachments.Db;

                SteelModelSyncState.Instance(targetDoc).DuringPaste = false;
            }
        }

        /// <summary>
        /// An empty guid map is ignored. The first non-empty call creates the PasteDbUtl, which
        /// makes IsReplaceDummyParentsActive true; later calls reuse it until ClosePasteDbUtil
        /// clears it.
        /// </summary>
        public void OnReplaceDummyParents( Document targetDoc, ElementId elemId, bool accepted, IDictionary<Guid, Guid> guidMap)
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

        /// <summary>
        /// Does nothing unless OnReplaceDummyParents created a PasteDbUtl. Otherwise it runs
        /// pending tasks with forceClear false and delegates to the data object, which also closes
        /// the paste stage.
        /// </summary>
        public void AfterReplaceDummyParents(Document targetDoc)
        {
            if (!IsReplaceDummyParentsActive())
            {
                return;
            }

            CopyPasteDataEx copyPasteData = GetCurrentCopyPasteData();
            if (copyPasteData == null)
            {
                return;
            }

            bool forceClear = false;
            SteelModelManager.Instance.ExecuteAllTasks(targetDoc, forceClear);
            copyPasteData.AfterReplaceDummyParents( targetDoc );
        }

        /// <summary>
        /// Unknown cut ids are ignored. For a known cut, it destroys and disposes the copy
        /// database, drops the entry and clears CurrentCutId if it named this cut, so later calls
        /// don't act on stale data.
        /// </summary>
        public void OnCutWillBeDestroyed( Guid cutId )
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

        private CopyPasteDataEx CreateCopyPasteData( Guid cutId )
        {
            CopyPasteDataEx cpData = new CopyPasteDataEx();
            // An existing entry for the same cut id is replaced.
            _data[cutId] = cpData;
            return cpData;
        }

        /// <summary>
        /// Requires current data with a copy database; returns quietly when CopyDb is null, as
        /// after a failed Wblock. Exceptions are reported by assert and not rethrown.
        /// </summary>
        public void HandlePastedRvtElements( Document targetDoc, IDictionary<ElementId, ElementId> idsMap )
        {
            CopyPasteDataEx copyPasteData = GetCurrentCopyPasteData();
            if (copyPasteData == null)
            {
                SCAssert.Assert(false, "No CopyPasteData object");
                return;
            }

            if ( copyPasteData.CopyDb == null )
            {
                return;
            }

            try
            {
                // Must run before PasteFromClipboard, because RemapExtObjectIdForPastedElem,
                // called inside it, reads the pasted element and material maps filled here.
                RegisterPastedElems(targetDoc, idsMap);

                PasteFromClipboard(targetDoc, copyPasteData);
            }
            catch (Exception e)
            {
                SCAssert.Assert(false, e.Message);
            }
        }

        /// <summary>
        /// Inside a read-only fabrication transaction, records the source element uids and material
        /// unique ids. It then collects the drawing entity ids of the elements and their related
        /// steel objects, and Wblocks them into a new database stored on cpData. If Wblock throws,
        /// CopyDb stays null and later pastes skip the steel data.
        /// </summary>
        public void CopyToClipboard( Document sourceDoc, IList<ElementId> copiedElems, IList<ElementId> rvtMaterials, CopyPasteDataEx cpData )
        {
            if (copiedElems.Count() == 0)
            {
                return;
            }

            using (new FabricationReadOnlyTransaction(sourceDoc))
            {
                cpData.InitOrigId2OrigHandle( sourceDoc, copiedElems );
                cpData.InitOrigMatId2OrigUniqueId( sourceDoc, rvtMaterials );

                List<ObjectId> cadObjs = GetAcadEntsIds( sourceDoc, copiedElems ).ToList();
                ObjectIdCollection ids = new ObjectIdCollection();
                foreach (var cadObj in cadObjs)
                {
                    ids.Add(cadObj);
                }

                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments( sourceDoc );
                if (null != attachments)
                {
                    try
                    {
                        // Origin is used as the base point, so the entities keep their coordinates
                        // for the identity insert on paste.
                        cpData.CopyDb = HostApplicationServices.WorkingDatabase.Wblock(ids, Point3d.Origin);
                    }
                    catch (Exception e)
                    {
                        SCAssert.Assert( false, e.Message );
                    }
                }
            }
        }

        /// <summary>
        /// Runs pending tasks, then in a fabrication transaction inserts the copy database into the
        /// working database. During the insert, the ObjectsInserted handler captures the
        /// copy→target uid mapping. The transaction then gets that mapping, ids are remapped and
        /// the transaction commits. The steel model is purged afterwards.
        /// </summary>
        public void PasteFromClipboard( Document targetDoc, CopyPasteDataEx cpData )
        {
            //only pasted DB has to be open in the tab group to be able to execute tasks, or the events won't happen and the task count stay at 3
            SteelModelManager.Instance.ExecuteAllTasks(targetDoc, true);

            SteelAttDocument pasteDbAttach = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (null != pasteDbAttach)
            {
                using (FabricationTransaction transaction = new FabricationTransaction(
                    targetDoc, false, "Paste fabrication data", true))
                {
                    OpenDatabase pasteDb = pasteDbAttach.Db;

                    // Handler be run after paste is done
                    pasteDb.ObjectsInserted += AcadEvent_PasteDb_Handler;
                    try
                    {
                        if (cpData.CopyDb != null)
                        {
                            HostApplicationServices.WorkingDatabase.Insert(Matrix3d.Identity, cpData.CopyDb, true);
                        }
                    }
                    catch (System.Exception e)
                    {
                        SCAssert.Assert(false, e.Message);
                    }

                    // Also reached when Insert threw, because the catch above swallows the
                    // exception.
                    pasteDb.ObjectsInserted -= AcadEvent_PasteDb_Handler;

                    // Read after the insert because the handler replaces the dictionary instance.
                    transaction.OldNewObjectsDictionary = cpData.CopyPasteUidsMap;
                    cpData.RemapExtObjectIdForPastedElem(targetDoc);

                    transaction.Commit();
                }

                pasteDbAttach.PurgeASModel();
            }
        }
        
        /// <summary>
        /// Only for a cut with stored data. It adds fabrication data to the target and returns its
        /// attachments, or null. DuringPaste is set right after success, and the finally block
        /// clears it whenever no attachments were obtained, including on exceptions.
        /// </summary>
        private SteelAttDocument TryToAddfabricationDataOnPaste( Document TargetDoc, Guid cutId )
        {
            SteelAttDocument ret = null;

            if (Instance.HasCutting(cutId))
            {
                // Try to add fabrication data to target Revit document and its database
                try
                {
                    FabricationDataHelper.AddFabricationData(TargetDoc, null, false, false);
                    ret = SteelModelManager.Instance.GetAttachments(TargetDoc);
                    SCAssert.Assert(ret != null, "Revit model extension error: Cannot add fabrication data!");
                    SteelModelSyncState.Instance(TargetDoc).DuringPaste = true;
                }
                catch (Exception e)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + e.Message);
                }
                finally
                {
                    if (ret == null)
                    {
                        SteelModelSyncState.Instance(TargetDoc).DuringPaste = false;
                    }
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Turns each element into its external object id and steel object and gathers related
        /// objects through CloneController. It then returns the AutoCAD ids of the elements' own
        /// representations first, followed by those of the related objects. Elements or objects
        /// that cannot be resolved, or whose representation id is null, are skipped.
        /// </summary>
        private ICollection<ObjectId> GetAcadEntsIds( Document doc, ICollection<ElementId> elemIds )
        {
            List<ObjectId> arrAcadEntIds = new List<ObjectId>();

            List<ExtObjectId> rvtElemIds = new List<ExtObjectId>();
            foreach (var id in elemIds)
            {
                Element elem = doc.GetElement(id);
                SCAssert.Assert(elem != null, "Cannot open the Revit element !");

                if (elem != null)
                {
                    ExtObjectId cutId = elem.GetExtObjectId(doc);
                    SCAssert.Assert(cutId != null, "The external object id is null !");

                    if (cutId != null)
                    {
                        rvtElemIds.Add(cutId);
                    }
                }
            }

            if (rvtElemIds.Count == 0)
            {
                return arrAcadEntIds;
            }

            List<FilerObject> interconnectedObjs = new List<FilerObject>();
            foreach (var rvtId in rvtElemIds)
            {
                FilerObject filerObject = SteelModelManager.Instance.GetASObject(doc, rvtId);
                if (null != filerObject)
                {
                    var ot = new List<FilerObject>() { filerObject };
                    interconnectedObjs.AddRange(CloneController.GetRelatedObjects(ot));
                }
            }

            // Keeps the first occurrence of each handle, in encounter order, so each related
            // object is resolved once.
            List<string> uniqueASIdsUnsorted = new List<string>();
            foreach (var obj in interconnectedObjs)
            {
                string handle = obj.Handle;
                if (!uniqueASIdsUnsorted.Contains(handle))
                {
                    uniqueASIdsUnsorted.Add(handle);
                }
            }

            if (rvtElemIds.Count > 0)
            {
                foreach (var rvtId in rvtElemIds)
                {
                    FilerObject filerObj = SteelModelManager.Instance.GetASObject(doc, rvtId);
                    SCAssert.Assert(filerObj != null, "Cannot open the AS filer object !");
                    if (filerObj != null)
                    {
                        Autodesk.AdvanceSteel.CADLink.Database.ObjectId acadObjId = DatabaseManager.GetReprId(filerObj);
                        if (!acadObjId.IsNull)
                        {
                            // Converts the steel-side id to an AutoCAD ObjectId through its old
                            // id, the form that ObjectIdCollection and Wblock take.
                            ObjectId asdkId = new ObjectId(acadObjId.AsOldId());
                            arrAcadEntIds.Add(asdkId);
                        }
                    }
                }

                //add also components
                foreach (var unsortedASId in uniqueASIdsUnsorted)
                {
                    FilerObject filerObj = SteelModelManager.Instance.GetASObject(doc, unsortedASId);
                    SCAssert.Assert(filerObj != null, "Cannot open the AS filer object !");
                    if (filerObj != null)
                    {
                        Autodesk.AdvanceSteel.CADLink.Database.ObjectId acadObjId = DatabaseManager.GetReprId(filerObj);
                        if (!acadObjId.IsNull)
                        {
                            ObjectId asdkId = new ObjectId(acadObjId.AsOldId());
                            arrAcadEntIds.Add(asdkId);
                        }
                    }
                }
            }

            return arrAcadEntIds;
        }

        //! \brief Handler called when objects are inserted.
        internal static void AcadEvent_PasteDb_Handler(object sender, IdMappingEventArgs args)
        {
            // Stores the insertion's uid mapping on the current cut's data, so CurrentCutId must
            // name the cut being pasted when Insert raises this event.
            Instance.GetCurrentCopyPasteData().InitCopyHandle2PasteHandle(args);
        }

        /// <summary>
        /// True only while a current cut with stored data has a PasteUtil, that is, from the first
        /// non-empty OnReplaceDummyParents until ClosePasteDbUtil.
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
        /// Returns null and asserts when the current cut has no stored data; callers other than the
        /// paste handler check for null or rely on earlier checks.
        /// </summary>
        public CopyPasteDataEx GetCurrentCopyPasteData()
        {
            CopyPasteDataEx cpData = null;
            if (CurrentCutId == null || !_data.TryGetValue(CurrentCutId, out cpData))
            {
                SCAssert.Assert(false, "Current copy/paste data is null !");
            }
            return cpData;
        }
        
    }
}
