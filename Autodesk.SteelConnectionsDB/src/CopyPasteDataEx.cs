/*
 * Keeps the id mappings and the temporary clipboard database needed to copy steel elements from
 * one Revit document to another. Before pasting, the Init methods record each copied source
 * element's external Guid and each source material's UniqueId. During pasting, callers register
 * the pasted element and material ids and hand over the copy-to-target Guid mapping.
 * RemapExtObjectIdForPastedElem then joins these maps to re-point material references and stamp
 * new Guids onto the pasted elements. ClosePasteDbUtil clears the paste-side maps, while
 * OnRemoveCutting clears the source-side maps and disposes the clipboard database; the Init
 * methods assert that their maps start empty, so OnRemoveCutting must run between copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Dynamo;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;

using Autodesk.SteelConnections.ASRvtFamilyMapping;
using Autodesk.SteelConnections.ASRvtModeler;
using Autodesk.SteelConnections.ASRvtGeomConversions;

// additional needed references for AdvanceSteel:
using AcGeModeler = Autodesk.ProductStreamLine.Geometry.Modeler;
using AcModelData = Autodesk.ProductStreamLine.ModelData;
using AcGeom = Autodesk.AdvanceSteel.Geometry;
using AsVecUtils = Autodesk.AdvanceSteel.Geometry.Utils;
using AsUtils = Autodesk.AdvanceSteel.Geometry.Utils;
using AcGe = Autodesk.ProductStreamLine.Geometry;
using DocumentManagement = Autodesk.AdvanceSteel.DocumentManagement;

using TSD.TypeUtils;

namespace Autodesk.SteelConnectionsDB
{
    internal class CopyPasteDataEx
    {
        /// <summary>
        /// Set to null by ClosePasteDbUtil; while it is null, AfterReplaceDummyParents does
        /// nothing.
        /// </summary>
        public PasteDbUtl PasteUtil { get; set; }

        /// <summary>
        /// Clipboard database. DeregisterDatabase and OnRemoveCutting briefly make it the working
        /// database so the document manager reports it as current; only OnRemoveCutting disposes
        /// it.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Database _copyDb;
        public Autodesk.AutoCAD.DatabaseServices.Database CopyDb
        {
            set { _copyDb = value; }
            get { return _copyDb; }
        }
     
        /// <summary>
        /// Source element id to the Guid from RevitLink.GetExtUniqueId; in the remap step it links
        /// a source element to its entry in the copy-to-target Guid map.
        /// </summary>
        private Dictionary<ElementId, Guid> _rvtOrigId2OrigUid = new Dictionary<ElementId, Guid>();
        /// <summary>
        /// Source material element id to that material's UniqueId string, used to translate old
        /// material references into pasted ones.
        /// </summary>
        private Dictionary<ElementId, String> _rvtOrigMatId2OrigUniqueId = new Dictionary<ElementId, String>();
        // this is only needed during the Paste/Update procedure, so it will be cleared after #ReplaceDummyParents
        private Dictionary<ElementId, ElementId> _origRevitId2PastedRevitId = new Dictionary<ElementId, ElementId>();
        private Dictionary<ElementId, ElementId> _origRevitMatId2PastedRevitMatId = new Dictionary<ElementId, ElementId>();
        /// <summary>
        /// Copy Guid to target Guid. InitCopyHandle2PasteHandle replaces this instance, so a
        /// reference taken earlier from CopyPasteUidsMap keeps the old contents.
        /// </summary>
        private Dictionary<Guid, Guid> _copy2TargetMap = new Dictionary<Guid, Guid>();
        /// <summary>
        /// Returns the live dictionary, so ClosePasteDbUtil's Clear also empties what callers hold.
        /// </summary>
        internal Dictionary<Guid, Guid> CopyPasteUidsMap { get { return _copy2TargetMap; } }

        /// <summary>
        /// Uses indexer assignment, so registering the same original id again overwrites the
        /// earlier pasted id instead of throwing.
        /// </summary>
        public void RegisterPastedElement(ElementId originalId, ElementId pastedId)
        {
            _origRevitId2PastedRevitId[originalId] = pastedId;
        }

        public void RegisterPastedMaterial(ElementId originalId, ElementId pastedId)
        {
            _origRevitMatId2PastedRevitMatId[originalId] = pastedId;
        }

        /// <summary>
        /// The map must be empty on entry. If the source document has no steel attachments, nothing
        /// is recorded, and the remap step later skips those elements.
        /// </summary>
        public void InitOrigId2OrigHandle(Document sourceDoc, IList<ElementId> copiedElems)
        {
            SteelAttDocument rvtAttachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (rvtAttachments != null)
            {
                SCAssert.Assert( _rvtOrigId2OrigUid.Count() == 0, "_rvtOrigId2OrigHandle map should be empty!");
                foreach (ElementId rvtId in copiedElems)
                {
                    _rvtOrigId2OrigUid[rvtId] = rvtAttachments.RevitLink.GetExtUniqueId(rvtId);
                }
            }
        }

        /// <summary>
        /// Ids that do not resolve to an element in the source document are skipped.
        /// </summary>
        public void InitOrigMatId2OrigUniqueId(Document sourceDoc, IList<ElementId> copiedElems)
        {
            SteelAttDocument rvtAttachments = SteelModelManager.Instance.GetAttachments(sourceDoc);
            if (rvtAttachments != null)
            {
                SCAssert.Assert(_rvtOrigMatId2OrigUniqueId.Count() == 0, "_rvtOrigMatId2OrigUniqueId map should be empty!");
                foreach (ElementId rvtId in copiedElems)
                {
                    Element e = sourceDoc.GetElement(rvtId);
                    if (e != null)
                    {
                        _rvtOrigMatId2OrigUniqueId[rvtId] = e.UniqueId;
                    }
                }
            }
        }

        public void InitCopyHandle2PasteHandle(Autodesk.AdvanceSteel.DocumentManagement.IdMappingEventArgs args)
        {
            // Builds a new dictionary from the event's entries rather than keeping the event's own
            // mapping.
            _copy2TargetMap = new Dictionary<Guid, Guid>(args.UidMapping);
        }

        /// <summary>
        /// Returns a new list built from the dictionary values, in dictionary enumeration order,
        /// with no ordering promised.
        /// </summary>
        public List<ElementId> GetPastedElemIds()
        {
            return _origRevitId2PastedRevitId.Values.ToList();
        }

        /// <summary>
        /// Finds the clipboard database among the document's open databases by comparing Internal
        /// handles, then destroys it. It does not dispose _copyDb or clear any map.
        /// </summary>
        internal void DeregisterDatabase()
        {
            if (null == _copyDb)
                return;

            using (var asDoc = DocumentManagement.DocumentManager.GetCurrentDocument())
            {
                SCAssert.Assert(asDoc != null, "Invalid document!");

                // Saved so the finally block can restore the document's current database whether
                // or not destruction succeeds.
                DocumentManagement.OpenDatabase prevWorkingDb = asDoc.CurrentDatabase;
                bool bSuccess = false;

                try
                {
                    // Switching the working database makes GetCurrentDatabase below return the
                    // clipboard database.
                    HostApplicationServices.WorkingDatabase = _copyDb;

                    // remove clipboard database from document database manager
                    var clipboardDb = DocumentManagement.DocumentManager.GetCurrentDatabase();
                    SCAssert.Assert(clipboardDb != null, "Invalid clipboard!");

                    DocumentManagement.OpenDatabase toDestroy = null;
                    foreach (var db in asDoc.Databases)
                    {
                        if ((db != null) && (db.CADDatabase != null) && (db.CADDatabase.Internal == clipboardDb.Internal))
                        {
                            toDestroy = db;
                            break;
                        }
                    }
                    if ( toDestroy != null ) 
                    {
                        DocumentManagement.DocumentManager.DestroyDatabase(toDestroy.CADDatabase);
                        bSuccess = true;
                    }
                }
                catch (Exception)
                {
                    bSuccess = false;
                }
                finally
                {
                    // Also fires when no open database matched the clipboard, not only when an
                    // exception occurred.
                    SCAssert.Assert(bSuccess, "Cannot deregister temporary clipboard database !");
                    asDoc.CurrentDatabase = prevWorkingDb;
                }
            }
        }

        /// <summary>
        /// Closes and destroys the clipboard database directly, without searching the document's
        /// databases. It then clears the source-side maps even when there is no clipboard database,
        /// which lets the next Init calls pass their empty-map asserts.
        /// </summary>
        public void OnRemoveCutting()
        {
            if (_copyDb != null)
            {
                using (var asDoc = DocumentManagement.DocumentManager.GetCurrentDocument())
                {
                    if (asDoc != null)
                    {
                        DocumentManagement.OpenDatabase prevWorkingDb = asDoc.CurrentDatabase;
                        try
                        {
                            HostApplicationServices.WorkingDatabase = _copyDb;
                            var clipboardDb = DocumentManagement.DocumentManager.GetCurrentDatabase();
                            if (clipboardDb != null)
                            {
                                // close AS database used for clipboarding
                                clipboardDb.CloseInput(true);
                                // remove clipboard database from document manager
                                DocumentManagement.DocumentManager.DestroyDatabase(clipboardDb);
                            }
                        }
                        catch (Exception xc)
                        {
                            SCAssert.Assert(false, xc);
                        }
                        finally
                        {
                            // Restores the previous database only if one was current before.
                            if (prevWorkingDb != null)
                                asDoc.CurrentDatabase = prevWorkingDb;
                        }
                    }
                }
            }
            _rvtOrigId2OrigUid.Clear();
            _rvtOrigMatId2OrigUniqueId.Clear();
            if (_copyDb != null)
            {
                _copyDb.Dispose();
                _copyDb = null;
            }
        }

        /// <summary>
        /// Works in two phases. The material phase runs only when source materials were recorded.
        /// The element phase then gives each pasted element its target Guid, found by going from
        /// the original element id to the source Guid and then to the target Guid.
        /// </summary>
        public void RemapExtObjectIdForPastedElem(Document targetDoc)
        {
            SteelAttDocument rvtAttachments = SteelModelManager.Instance.GetAttachments(targetDoc);
            if (rvtAttachments != null)
            {
                if (_rvtOrigMatId2OrigUniqueId.Count > 0)
                {
                    // Old material UniqueId to the material UniqueId to use in the target. For
                    // example, a source material "A" pasted as "B" gives A→B, and an atomic
                    // element whose Material is "A" is rewritten to "B".
                    Dictionary<String, String> dict = new Dictionary<string, string>();
                    // update material id and its register
                    foreach (KeyValuePair<ElementId, ElementId> idPair in _origRevitMatId2PastedRevitMatId)
                    {
                        // Only materials recorded by InitOrigMatId2OrigUniqueId take part; other
                        // registered pastes are ignored.
                        if (_rvtOrigMatId2OrigUniqueId.ContainsKey(idPair.Key))
                        {
                            Autodesk.Revit.DB.Material pastedMaterial = targetDoc.GetElement(idPair.Value) as Autodesk.Revit.DB.Material;
                            SCAssert.Assert(pastedMaterial != null, "Material lost during copy/paste!");
                            if (pastedMaterial != null)
                            {
                                SteelElementProperties.RegisterMaterial(targetDoc, idPair.Value, pastedMaterial.UniqueId);
                                String oldMatUniqueId = _rvtOrigMatId2OrigUniqueId[idPair.Key];
                                dict.Add(oldMatUniqueId, pastedMaterial.UniqueId);
                            }
                        }
                    }
                    // update unique id
                    foreach (KeyValuePair<Guid, Guid> uidPair in _copy2TargetMap)
                    {
                        Guid targetId = uidPair.Value;
                        var obj = SteelModelManager.Instance.GetASObject(targetDoc, targetId);
                        AtomicElement atomicElem = obj as AtomicElement;
                        // Only AtomicElement objects carry a Material to rewrite; other objects in
                        // the Guid map are skipped.
                        if (atomicElem != null)
                        {
                            String matUniqueId = atomicElem.Material;
                            if (dict.ContainsKey(matUniqueId))
                            {
                                String newMatUniqueId = dict[matUniqueId];
                                // Skips the assignment for identity entries added below.
                                if (newMatUniqueId != matUniqueId)
                                    atomicElem.Material = newMatUniqueId;
                            }
                            else // otherwise register the material used by the beam
                            {
                                // Looks the material up by its UniqueId string in the target
                                // document.
                                Autodesk.Revit.DB.Material pastedMaterial = targetDoc.GetElement(matUniqueId) as Autodesk.Revit.DB.Material;
                                if (pastedMaterial != null)
                                {
                                    // this function creates Revit materials
                                    ElementId matId = SteelElementProperties.GetRevitMaterialId(targetDoc, matUniqueId);
                                    if (matId == ElementId.InvalidElementId)
                                        // register an existing material
                                        SteelElementProperties.RegisterMaterial(targetDoc, pastedMaterial.Id, pastedMaterial.UniqueId);
                                    // An identity entry means later elements using the same
                                    // material skip the lookup and registration.
                                    dict.Add(matUniqueId, matUniqueId);
                                }
                            }
                        }
                    }
                }
                // For example, if element 100 was pasted as 200 and 100 had Guid g1 mapped to g2,
                // element 200's steel properties get UniqueID g2. Its other external ids are then
                // remapped through the full Guid map.
                foreach (KeyValuePair<ElementId, ElementId> idPair in _origRevitId2PastedRevitId)
                {
                    Guid objId;
                    // If the key is missing, TryGetValue leaves objId as Guid.Empty, so elements
                    // without a recorded Guid are skipped silently.
                    _rvtOrigId2OrigUid.TryGetValue(idPair.Key, out objId);
                    if (Guid.Empty != objId)
                    {
                        Guid newId;
                        if (_copy2TargetMap.TryGetValue(objId, out newId))
                        {
                            Element pastedRvtElem = targetDoc.GetElement(idPair.Value);
                            if (pastedRvtElem != null)
                            {
                                SteelElementProperties steelProps = SteelElementProperties.GetSteelElementProperties(pastedRvtElem);
                                if (steelProps != null)
                                {
                                    steelProps.UniqueID = newId;
                                    steelProps.UpdateExternalUniqueIdsAfterPaste(_copy2TargetMap);
                                }
                            }
                            else
                            {
                                SCAssert.Assert(pastedRvtElem != null, "Cannot open the pasted Revit element !");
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
        /// ClosePasteDbUtil is reached only if PasteUtil's own step does not throw; on an
        /// exception, PasteUtil and the paste-side maps stay in place.
        /// </summary>
        public void AfterReplaceDummyParents(Document targetDoc)
        {
            if (PasteUtil != null)
            {
                try
                { 
                    PasteUtil.AfterReplaceDummyParents(targetDoc);
                    ClosePasteDbUtil(targetDoc);
                }
                catch (Exception x)
                {
                    SCAssert.Assert(false, "Replace Dummy Parent error: " + x.Message);
                }
            }
        }

        /// <summary>
        /// Clears only the paste-side state; the source-side maps and _copyDb are left for
        /// OnRemoveCutting.
        /// </summary>
        public void ClosePasteDbUtil(Document targetDoc)
        {
            PasteUtil = null;
            _origRevitId2PastedRevitId.Clear();
            _origRevitMatId2PastedRevitMatId.Clear();
            _copy2TargetMap.Clear();
        }
    }
    
}
