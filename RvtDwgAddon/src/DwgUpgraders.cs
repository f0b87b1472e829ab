/*
 * One-off upgrade routines for existing documents. The graphics cache upgrade scans Advance Steel
 * plates and beams under a read-only transaction, collects each one that carries a connection hole
 * feature with a hole, and then, in a separate fabrication-only transaction, replaces each
 * collected object's graphics generation history with a new one built from the old data. The
 * connection type upgrade walks all structural connection handlers and stores parameters on every
 * handler type that has no detailed parameter buffer yet. It commits and clears the undo stack
 * only when at least one type changed, and rolls back otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
    class DwgUpgraders
    {
        internal static void UpgradeGraphicsCache_HoleBodiesTags(Document doc)
        {
            if (null == doc)
                return;

            // Documents without attachments are left untouched.
            SteelAttDocument steelAttDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (steelAttDoc != null)
            {
                IList<ObjectId> upgradeASIds = new List<ObjectId>();
                try
                {
                    bool keepOldGraphicsCache = true; // KEEP OLD CACHE!! 

                    // Scanning happens in a read-only transaction that is disposed before
                    // forceGraphicsUpgradeInDwg opens its write transaction.
                    using (FabricationReadOnlyTransaction readOnlyTrans = new FabricationReadOnlyTransaction(doc))
                    {
                        var steelElementsToGenerateGraphics = ElementSelection.GetAllRelevantASElements(doc);
                        foreach (ObjectId asId in steelElementsToGenerateGraphics)
                        {
                            FilerObject filerObj = DatabaseManager.Open(asId);
                            if (null == filerObj)
                                continue;

                            AtomicElement atomicElem = filerObj as AtomicElement;
                            if (null == atomicElem)
                                continue;

                            // Only plates and beams are candidates; other atomic elements are
                            // skipped.
                            if (!(atomicElem is Plate) && !(atomicElem is Beam))
                                continue;

                            var features = atomicElem.GetFeatures();
                            if (null == features)
                                continue;

                            foreach (ObjectId featId in features)
                            {
                                if ((DatabaseManager.Open(featId)) is ConnectionHoleFeature feat)
                                {
                                    var sch = feat.Hole;
                                    if (null != sch)
                                    {
                                        upgradeASIds.Add(asId);
                                        // One qualifying hole feature is enough, so an element
                                        // with several of them is listed once.
                                        break;  // upgrade only once
                                    }
                                }
                                ;
                            }
                        }
                    }

                    // Because this call is inside the try, an exception during the scan or the
                    // rewrite is reported by the catch below.
                    forceGraphicsUpgradeInDwg(doc, upgradeASIds, keepOldGraphicsCache);
                }
                catch (System.Exception ex)
                {
                    SCAssert.Assert(true, "Revit model extension error: " + ex.Message);
                }
            }
        }
        static void forceGraphicsUpgradeInDwg(Document doc, IList<ObjectId> upgradeASIds, bool keepOldGraphicsHistory = true)
        {
            if (null == doc || null == upgradeASIds )
                return;   

            // An empty list opens no transaction.
            if (upgradeASIds.Count() > 0)
            {
                using (FabricationOnlyTransaction trans = new FabricationOnlyTransaction(doc))
                {

                    foreach (var id in upgradeASIds)
                    {
                        // Objects that cannot be fetched are skipped without error.
                        FilerObject obj = SteelModelManager.Instance.GetASObject(doc, id);
                        if (null != obj)
                        {
                            if (keepOldGraphicsHistory)
                            {
                                // The stored history is loaded first so its data can be copied
                                // into a new GraphicsGenerationDataHistory and saved back on the
                                // same object.
                                GraphicsGenerationDataHistory graphHistory = AsyncRvtDataSerializer.LoadGraphicalData(obj);
                                SCAssert.Assert(graphHistory.Version != GraphicsGenerationDataHistory.s_nVersion, "Revit model extension error: Invalid graphics cache version.");
                                // create update one: 
                                GraphicsGenerationDataHistory newData = new GraphicsGenerationDataHistory();
                                newData.SetFrom(graphHistory);  // NOTE - old cache data is kept here !!
                                AsyncRvtDataSerializer.SaveGraphicalData(obj, newData);
                            }
                            else
                            {
                                GraphicsGenerationDataHistory newData = new GraphicsGenerationDataHistory();
                                newData.NextSolidTag = 0; // do NOT update tags thus to keep index for original holes.  
                                AsyncRvtDataSerializer.SaveGraphicalData(obj, newData);
                            }
                        }
                    }

                    // everything done - close transaction
                    trans.Commit();
                }
            }
        }


        internal static void UpgradeStructuralConnectionType_SaveParams(Document doc)
        {
            // Linked documents are skipped along with null ones.
            if (null == doc || doc.IsLinked)
                return;

            List<StructuralConnectionHandler> sch = null;
            var col = new FilteredElementCollector(doc).OfClass(typeof( StructuralConnectionHandler));
            // With no handlers, neither the audit setting nor a transaction is touched.
            if (col.Count() > 0)
            {
                sch = col.Cast<StructuralConnectionHandler>().ToList();

                // The current audit setting is kept so it can be restored at the end, after either
                // commit or rollback.
                bool bAuditSetting = SteelDwgSettingsManager.Instance.EnableAudit;
                SteelDwgSettingsManager.Instance.EnableAudit = false; // disable audit during the upgrade

                // Set when at least one type is upgraded; chooses between commit and rollback
                // below.
                bool bFinalUpdate = false;
                Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc, "upgrade connections types");
                trans.Start();

                foreach (StructuralConnectionHandler h in sch)
                {
                    var type = (h.Document.GetElement(h.GetTypeId())) as StructuralConnectionHandlerType;
                    // A type qualifies only when its detailed parameter buffer size is zero or
                    // less; types that already hold a buffer are left alone.
                    if (type != null && type.GetDetailedParametersBufferSize() <= 0)
                    {
                        SteelModelUtilities.SaveParametersToType(doc, h);   // upgrade One connection type!
                        bFinalUpdate = true;
                    }
                }

                // complete transaction for changing conn. types through SaveParameters.
                if (bFinalUpdate)
                {
                    trans.Commit();
                    // the undo stack content doesn't help with the upgraders
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearUndoStack(doc);
                }
                else
                {
                    // No type changed, so the transaction is rolled back instead of committed.
                    trans.RollBack();
                }

                SteelDwgSettingsManager.Instance.EnableAudit = bAuditSetting; // restore audit setting    
            }
        }
    }
}
