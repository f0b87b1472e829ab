/*
 * Holds the state of one copy/paste operation for steel fabrication data. That state is the
 * drawing database extracted at copy time, plus maps that link source Revit ids to steel unique
 * ids, material unique ids, pasted Revit ids and target-side uids. At copy, the two Init…Orig
 * methods record source-side ids. During paste, RegisterPastedElement, RegisterPastedMaterial and
 * InitCopyHandle2PasteHandle record where each item ended up, and RemapExtObjectIdForPastedElem
 * joins those maps to repoint materials and steel unique ids on the pasted elements.
 * ClosePasteDbUtil clears only the paste-side state. OnRemoveCutting clears the copy-side maps and
 * destroys and disposes the copy database.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Database = Autodesk.AutoCAD.DatabaseServices.Database;
using Document = Autodesk.Revit.DB.Document;
using System;
using System.Collections.Generic;
using System.Linq;
using Exception = System.Exception;

namespace RvtDwgAddon
{
    //////////////////////////////////////////////////////////////////////////

    //! \brief Copy paste methods used by the add-on application.


    class CopyPasteDataEx
    {
        /// <summary>
        /// Database produced by Wblock at copy time; this object owns it, and OnRemoveCutting
        /// disposes it and sets it back to null.
        /// </summary>
        private Database                        _copyDb;
        // map stored before cut, picks up the original handle produced in the original document
        private Dictionary<ElementId, Guid>     _rvtOrigId2OrigUid      = new Dictionary<ElementId, Guid>();
        // map stored before cut, picks up the original unique id of the materials in the original document
        private Dictionary<ElementId, string>   _rvtOrigMatId2OrigUniqueId     = new Dictionary<ElementId, string>();
        // map stored after paste, picks up the newly produced handle in the target document
        private Dictionary<ElementId, ElementId> _origRevitId2PastedRevitId = new Dictionary<ElementId, ElementId>();
        // map stored after paste, picks up the newly produced handle in the target document
        private Dictionary<ElementId, ElementId> _origRevitMatId2PastedRevitMatId = new Dictionary<ElementId, ElementId>();
        // map stored after paste, picks up the newly produced handle in the target document
        private Dictionary<Guid, Guid>          _copy2TargetMap         = new Dictionary<Guid, Guid>();


        /// <summary>
        /// Null until the first dummy-parent replacement of a paste creates it; while it is
        /// non-null the manager treats the replace-dummy-parents stage as active, and
        /// ClosePasteDbUtil resets it.
        /// </summary>
        public PasteDbUtl PasteUtil { get; set; }


        public Database CopyDb
        {
            get { return _copyDb; }
            set { _copyDb = value; }
        }


        /// <summary>
        /// Returns the dictionary instance itself, not a copy, so holders see later Clear calls;
        /// InitCopyHandle2PasteHandle swaps in a new instance, so read this only after insertion
        /// has run.
        /// </summary>
        internal Dictionary<Guid, Guid> CopyPasteUidsMap
        {
            get { return _copy2TargetMap; }
        }

        /// <summary>
        /// Uses indexer assignment, so registering the same original id again overwrites its pasted
        /// id instead of throwing.
        /// </summary>
        public void RegisterPastedElement( ElementId originalId, ElementId pastedId )
        {
            _origRevitId2PastedRevitId[originalId] = pastedId;
        }

        /// <summary>
        /// Same overwrite rule as RegisterPastedElement, for materials;
        /// RemapExtObjectIdForPastedElem only uses entries whose key was also recorded at copy.
        /// </summary>
        public void RegisterPastedMaterial(ElementId originalId, ElementId pastedId)
        {
            _origRevitMatId2PastedRevitMatId[originalId] = pastedId;
        }

        /// <summary>
        /// For each copied element, stores the external unique id assigned by the source document's
        /// steel link; nothing is stored when the document has no steel attachments. The assert
        /// expects a fresh or cleared map, so call this once per cut before OnRemoveCutting.
        /// </summary>
        public void InitOrigId2OrigHandle( Document sourceDoc, IList<ElementId> copiedElems )
        {
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments( sourceDoc );
            if (null != attachments)
            {
                SCAssert.Assert( _rvtOrigId2OrigUid.Count() == 0, "_rvtOrigId2OrigHandle map should be empty!" );

                foreach (var id in copiedElems)
                {
                    // Indexer assignment makes a repeated id in copiedElems harmless; the last
                    // lookup wins.
                    _rvtOrigId2OrigUid[id] = attachments.RevitLink.GetExtUniqueId( id );
                }
            }
        }

        /// <summary>
        /// Stores the Revit UniqueId of each given material id; ids with no element in the source
        /// document are skipped, so they can never be matched to a pasted material later.
        /// </summary>
        public void InitOrigMatId2OrigUniqueId(Document sourceDoc, IList<ElementId> copiedElems)
        {
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (null != attachments)
            {
                SCAssert.Assert(_rvtOrigMatId2OrigUniqueId.Count() == 0, "_rvtOrigMatId2OrigUniqueId map should be empty!");

                foreach (var id in copiedElems)
                {
                    var matElement = sourceDoc.GetElement(id);
                    if (null != matElement)
                    {
                        _rvtOrigMatId2OrigUniqueId[id] = matElement.UniqueId;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary from the insertion's uid mapping and replaces the previous map
        /// rather than merging, so only the latest insertion's mapping is kept.
        /// </summary>
        public void InitCopyHandle2PasteHandle( IdMappingEventArgs args )
        {
            _copy2TargetMap = new Dictionary<Guid, Guid>( args.UidMapping );
        }

        /// <summary>
        /// Order follows dictionary enumeration; a pasted id appears once per original id that maps
        /// to it.
        /// </summary>
        public List<ElementId> GetPastedElemIds()
        {
            return _origRevitId2PastedRevitId.Values.ToList();
        }
        /// <summary>
        /// Finds the open database of the current document whose CAD database is the copy database,
        /// then destroys it. The current database is restored whatever happens. Returns at once
        /// when there is no copy database; _copyDb itself and the maps are left untouched.
        /// </summary>
        internal void DeregisterDatabase()
        {
            if (null == _copyDb)
                return;

            using (var doc = DocumentManager.GetCurrentDocument())
            {
                SCAssert.Assert(null != doc, "Invalid document!");
                OpenDatabase initialDb = doc.CurrentDatabase;
                bool success = false;
                try
                {
                    // The clipboard lookup on the next line reads the current database, so the
                    // working database is pointed at _copyDb first.
                    HostApplicationServices.WorkingDatabase = _copyDb;
                    var clipboard = DocumentManager.GetCurrentDatabase();
                    SCAssert.Assert(null != clipboard, "Invalid clipboard!");

                    OpenDatabase clipboardDoc = null;
                    foreach (var opendDb in doc.Databases)
                    {
                        // Matching is done on the Internal value of the CAD database, not on the
                        // wrapper objects; the first match ends the search.
                        if (opendDb != null && opendDb.CADDatabase != null &&
                            opendDb.CADDatabase.Internal == clipboard.Internal)
                        {
                            clipboardDoc = opendDb;
                            break;
                        }
                    }

                    if (clipboardDoc != null)
                    {
                        DocumentManager.DestroyDatabase(clipboardDoc.CADDatabase);
                        success = true;
                    }
                    
                }
                catch (System.Exception)
                {
                    // Exceptions are swallowed here; success stays false, so the assert in finally
                    // reports the failure.
                    success = false;
                }
                finally
                {
                    SCAssert.Assert(success, "Cannot deregister temporary clipboard database !");
                    // Runs on every path, so the document does not stay pointed at the clipboard
                    // database.
                    doc.CurrentDatabase = initialDb;
                }
            
            }
        }

        /// <summary>
        /// Called when the cut is discarded. When a current document exists, it closes and destroys
        /// the document database wrapping _copyDb. It then clears the copy-side maps and disposes
        /// _copyDb. The paste-side maps and PasteUtil are left for ClosePasteDbUtil.
        /// </summary>
        public void OnRemoveCutting()
        {
            if (_copyDb != null)
            {
                using (var doc = DocumentManager.GetCurrentDocument())
                {
                    if (doc != null)
                    {
                        OpenDatabase initialDb = doc.CurrentDatabase;
                        try
                        {
                            // As in DeregisterDatabase, the current-database lookup below relies
                            // on _copyDb being the working database.
                            HostApplicationServices.WorkingDatabase = _copyDb;
                            var clipboard = DocumentManager.GetCurrentDatabase();
                            if (clipboard != null)
                            {
                                clipboard.CloseInput(true);
                                DocumentManager.DestroyDatabase(clipboard);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures are only reported; cleanup below still runs.
                            SCAssert.Assert(false, ex.Message);
                        }
                        finally
                        {
                            // Restored only when there was a current database to go back to.
                            if (initialDb != null)
                            {
                                doc.CurrentDatabase = initialDb;
                            }
                        }
                    }
                }
            }

            // Clearing happens even when no document was current or destruction failed, so the
            // empty-map asserts in the Init methods hold for reuse.
            _rvtOrigId2OrigUid.Clear();
            _rvtOrigMatId2OrigUniqueId.Clear();
            if (_copyDb != null)
            {
                // Disposed only after the document-side database was destroyed, because that step
                // needs _copyDb as the working database.
                _copyDb.Dispose();
                _copyDb = null;
            }
        }

        /// <summary>
        /// Runs two passes. The material pass runs only if materials were recorded at copy. It maps
        /// each original material unique id to the unique id of its pasted material and rewrites
        /// the Material of every inserted atomic element through that map; a material that was not
        /// pasted but exists in the target under the same unique id is registered if needed and
        /// mapped to itself. The element pass translates each pasted element's source uid through
        /// the copy-to-target map and stores the result on its steel properties.
        /// </summary>
        public void RemapExtObjectIdForPastedElem( Document targetDoc )
        {
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (null != attachments)
            {
                Dictionary<string, string> origUniqueId2NewUniqueIdMaterialMap = new Dictionary<string, string>();
                if (_rvtOrigMatId2OrigUniqueId.Count > 0)
                {
                    foreach (var origMatid2CopyPasteMat in _origRevitMatId2PastedRevitMatId)
                    {
                        if (_rvtOrigMatId2OrigUniqueId.ContainsKey(origMatid2CopyPasteMat.Key))
                        {
                            var newMatElem = targetDoc.GetElement(origMatid2CopyPasteMat.Value) as Material;
                            SCAssert.Assert(newMatElem != null, "Material lost during copy/paste!");  

                            if (null != newMatElem)
                            {
                                // Registers the pasted material in the target under its new unique
                                // id, so steel objects can refer to it by that id.
                                SteelElementProperties.RegisterMaterial(targetDoc, origMatid2CopyPasteMat.Value, newMatElem.UniqueId);

                                string elemUniqueId = _rvtOrigMatId2OrigUniqueId[origMatid2CopyPasteMat.Key];
                                // Example: original material unique id A pasted as a material with
                                // unique id B gives A→B; an atomic element whose Material is A is
                                // then set to B below.
                                origUniqueId2NewUniqueIdMaterialMap.Add(elemUniqueId, newMatElem.UniqueId);
                            }
                        }
                    }
                    // Iterate over all the elements that were created.
                    // If the dummy parents were replaced, make sure the materials were copied as well and update them there
                    foreach (var pair in _copy2TargetMap)
                    {
                        // Each value in the uid map is the target-side uid of an inserted steel
                        // object; only atomic elements carry a material to update.
                        var originalElemMaterial = SteelModelManager.Instance.GetASObject(targetDoc, pair.Value);
                        if (originalElemMaterial is Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement)
                        {
                            var atomicElem = originalElemMaterial as Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement;

                            string matUniqueId = atomicElem.Material;
                            if (origUniqueId2NewUniqueIdMaterialMap.ContainsKey(matUniqueId))
                            {
                                // base material is known in current document
                                string newMatUniqueId = origUniqueId2NewUniqueIdMaterialMap[matUniqueId];
                                if (newMatUniqueId != matUniqueId)   //would have no effect in any case
                                {
                                    // update atomic element to the new base material indexed by element unique ID
                                    atomicElem.Material = newMatUniqueId;
                                }
                            }
                            else
                            {
                                // base material is not yet known in current document
                                var origMat = targetDoc.GetElement(matUniqueId) as Material;
                                if (null != origMat)
                                {
                                    // Registration is skipped when the target already has a Revit
                                    // material id for this unique id, so it is not registered
                                    // twice.
                                    ElementId revitMatId = SteelElementProperties.GetRevitMaterialId(targetDoc, matUniqueId);
                                    if (revitMatId == ElementId.InvalidElementId)
                                    {
                                        SteelElementProperties.RegisterMaterial(targetDoc, origMat.Id, origMat.UniqueId);
                                    }
                                    // Identity entry A→A, so later elements with the same material
                                    // take the first branch and skip this lookup; the ContainsKey
                                    // check above keeps Add from seeing a duplicate.
                                    origUniqueId2NewUniqueIdMaterialMap.Add(matUniqueId, matUniqueId);
                                }
                            }
                        }
                    }
                }

                foreach (var item in _origRevitId2PastedRevitId)
                {
                    Guid origGuid;
                    // When the key is missing, TryGetValue leaves origGuid as Guid.Empty, so the
                    // check below skips elements that had no uid recorded at copy.
                    _rvtOrigId2OrigUid.TryGetValue(item.Key, out origGuid);
                    if (Guid.Empty != origGuid)
                    {
                        Guid copyPasteGuid;
                        // Translates the source uid into the uid that the steel object received in
                        // the target during insertion.
                        if (_copy2TargetMap.TryGetValue(origGuid, out copyPasteGuid))
                        {
                            Element elem = targetDoc.GetElement(item.Value);
                            if (elem != null)
                            {
                                SteelElementProperties esp = SteelElementProperties.GetSteelElementProperties(elem);
                                if (null != esp)
                                {
                                    // Writes the target uid onto the pasted Revit element, linking
                                    // it to the pasted steel object instead of the source one.
                                    esp.UniqueID = copyPasteGuid;
                                }
                            }
                            else
                            {
                                SCAssert.Assert( elem != null, "Cannot open the pasted Revit element !" );
                            }
                        }
                        else
                        {
                            SCAssert.Assert(false, "Could not find a corresponding paste id for the input copy id !");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the paste helper's post-replacement step, then closes the paste state. If the
        /// helper throws, the error is asserted and ClosePasteDbUtil is not reached, so PasteUtil
        /// and the paste-side maps stay as they were.
        /// </summary>
        public void AfterReplaceDummyParents( Document targetDoc )
        {
            if (PasteUtil != null)
            {
                try
                {
                    PasteUtil.AfterReplaceDummyParents(targetDoc);
                    ClosePasteDbUtil(targetDoc);
                }
                catch (Exception e)
                {
                    SCAssert.Assert(false, "Replace Dummy Parent error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Ends the paste stage: clearing PasteUtil makes IsReplaceDummyParentsActive false. Only
        /// the paste-side maps are cleared; the copy-side maps and _copyDb remain while the cut
        /// exists.
        /// </summary>
        public void ClosePasteDbUtil( Document targetDoc )
        {
            PasteUtil = null;
            _origRevitId2PastedRevitId.Clear();
            _origRevitMatId2PastedRevitMatId.Clear();
            _copy2TargetMap.Clear();
        }


    }
}
