/*
 * Creates Advance Steel objects for Revit elements and links them back to those elements.
 * AddFabricationData makes sure the attached steel model exists and, unless a paste is in
 * progress, hands the elements to CreateASObjects. CreateASObjects runs CreateASObjectsImpl inside
 * the caller's write transaction when one is already started, or else inside its own fabrication
 * transaction, and afterwards creates a notch connection for each element pair that beam feature
 * transfer recorded. CreateASObjectsImpl turns concrete elements into external elements and family
 * instances into beams, then creates joints for the structural connection handlers it set aside.
 * Ids of elements whose creation failed are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Steel;
using Autodesk.AdvanceSteel.ConstructionTypes;
using RvtDwgAddon.FamilyProfile;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
    internal static class FabricationDataHelper
    {
        internal static IList<ElementId> AddFabricationData(Document doc, IList<Element> rvtElements, bool bCheckExtensibleStorage = false, bool bCreateASConcreteExternal = false)
        {
            // Stays empty when the attached model cannot be created, during a paste, when
            // attachments are missing, or when an exception is thrown.
            IList<ElementId> elementsWithError = new List<ElementId>();

            bool res = false;
            try
            {
                res = SteelModelManager.Instance.CreateAttachedModel(doc);
                if (res && !SteelModelSyncState.Instance(doc).DuringPaste)
                {
                    var steelAttDoc = SteelModelManager.Instance.GetAttachments(doc);
                    if (steelAttDoc != null)
                    {
                        elementsWithError = CreateASObjects(doc, rvtElements, bCheckExtensibleStorage, bCreateASConcreteExternal);
                    }
                }
            }
            catch (Exception ex)
            {
                res = false;
                SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
            }

            return elementsWithError;

        }

        static IList<ElementId> CreateASObjectsImpl(Document doc, IList<Element> rvtElements, out List<Tuple<ElementId, ElementId>> elemsConnCope, bool bCheckExtensibleStorage = false, bool bCreateASConcreteExternal = false)
        {
            List<ElementId> elementsWithError = new List<ElementId>();
            // res holds the result for the current concrete part or beam; only failed ones are
            // reported as errors.
            bool res = rvtElements != null && rvtElements.Any();

            elemsConnCope = new List<Tuple<ElementId, ElementId>>();

            List<Element> connectionsList = new List<Element>();

            var attDoc = SteelModelManager.Instance.GetAttachments(doc);

            // Elements that are neither concrete, connection handlers nor family instances are
            // ignored and never reported as errors.
            foreach (var rvtElem in rvtElements)
            {
                // Concrete is tested first, so any element IsConcreteObject accepts takes the
                // external element path even if it is also a family instance.
                if (ElementSelection.IsConcreteObject(rvtElem))
                {
                    res = CreateASConcreteExternalElementFromRvtElement(doc, rvtElem, bCreateASConcreteExternal);
                    if (!res)
                        elementsWithError.Add(rvtElem.Id);
                    continue;
                }

                if (rvtElem is StructuralConnectionHandler)
                {
                    // Connection handlers are only collected here and handled after every other
                    // element in the list.
                    connectionsList.Add(rvtElem);
                    continue;
                }

                var rvtBeam = rvtElem as FamilyInstance;
                if (null != rvtBeam)
                {
                    res = CreateASBeamFromRvtBeam(doc, rvtBeam, ref elemsConnCope);
                    if (!res)
                        elementsWithError.Add(rvtElem.Id);
                    continue;
                }
            }

            foreach (var connectionElement in connectionsList)
            {
                var steelConnectionData = SteelElementProperties.GetSteelElementProperties(connectionElement);
                // Handlers that already carry steel properties are skipped; the others get a
                // joint, through the upgrade path when bCheckExtensibleStorage is set.
                if (null == steelConnectionData)
                {
                    if (bCheckExtensibleStorage)
                        SteelModelCallback.CreateJointFromSCHUpgrade(doc, connectionElement, attDoc);
                    else
                        SteelModelCallback.CreateJointFromSCH(doc, connectionElement, attDoc);
                }
            }
            return elementsWithError;
        }

        static IList<ElementId> CreateASObjects(Document doc, IList<Element> rvtElements, bool bCheckExtensibleStorage = false, bool bCreateASConcreteExternal = false)
        {
            IList<ElementId> elementsWithError = new List<ElementId>();

            try
            {
                // Null or empty input skips all work, including opening a transaction.
                if (rvtElements != null && rvtElements.Count > 0)
                {
                    List<Tuple<ElementId, ElementId>> elemsConnCope = new List<Tuple<ElementId, ElementId>>();
                    // A write transaction the caller already started is reused; otherwise a
                    // standalone read-write transaction is opened and committed here.
                    bool bInTransaction = FabricationOnlyTransaction.IsWriteTransactionStarted(doc);
                    if (bInTransaction)
                        elementsWithError = CreateASObjectsImpl(doc, rvtElements, out elemsConnCope, bCheckExtensibleStorage, bCreateASConcreteExternal);
                    else    // standalone call
                    {
                        using (FabricationTransaction trans = new FabricationTransaction(doc, false, "build fabrication objects", true)) // read-write transaction
                        {
                            elementsWithError = CreateASObjectsImpl(doc, rvtElements, out elemsConnCope, bCheckExtensibleStorage, bCreateASConcreteExternal);
                            trans.Commit();
                        }
                    }

                    // should create joint (notch) for copy/pasted connections
                    if (elemsConnCope.Any() && doc.IsModifiable)
                    {
                        var sch = SteelModelUtilities.LoadConnType(doc, "parametricnotch");

                        List<Element> nConn = new List<Element>();

                        foreach (var pI in elemsConnCope)
                        {
                            List<ElementId> nN = new List<ElementId>();
                            nN.Add(pI.Item1);
                            nN.Add(pI.Item2);
                            // Each recorded pair becomes one connection of the loaded notch type,
                            // with Item1 and Item2 as its two elements, and pending tasks run
                            // right after each creation.
                            var conn = StructuralConnectionHandler.Create(doc, nN, sch.Id);
                            nConn.Add(conn);
                            SteelModelManager.Instance.ExecuteAllTasks(doc, true);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
            }

            return elementsWithError;
        }

        static bool CreateASBeamFromRvtBeam(Document doc, FamilyInstance rvtBeam, ref List<Tuple<ElementId, ElementId>> elemsConnCope)
        {
            bool res = false;
            
            try
            {
                var steelBeamData = SteelElementProperties.GetSteelElementProperties(rvtBeam);
                // An element that already has steel properties counts as a success and no new beam
                // is created.
                if (null != steelBeamData)
                    return true;
                if (!SteelElementProperties.CanHaveCell(rvtBeam))   // can NOT create beam without cell
                    return res;

                // A null BeamData, a null object id from ASCreator.Create, or an id that does not
                // open as a Beam all leave res false.
                var bData = ExtensionMethods.GetObjectData(rvtBeam, doc) as BeamData;  
                if (null != bData)
                {
                    RvtFeaturesProvider featureProvider = new RvtFeaturesProvider(rvtBeam);
                    var beamObjId = FamilyProfile.ASCreator.Create(doc, bData);
                    if (!beamObjId.IsNull)
                    {
                        var asBeam = DatabaseManager.Open(beamObjId) as Beam;
                        if (asBeam != null)
                        {
                            // the steel element unique id is stored on the Revit element
                            SteelElementProperties.AddToElement(rvtBeam, asBeam.GetUniqueId(), true);   
                              
                            // must be registered before feature transfer
                            if (!string.IsNullOrEmpty(bData.Material))
                            {
                                string name = HelperMethods.RegisterMaterialForASElement(bData.Material, doc);
                                SCAssert.Assert(bData.Material == name, "Revit model extension error: material for AS element not registered in map!");
                            }

                            // res is set before feature transfer, so an exception thrown by
                            // TransferFeaturesToSteelElement is caught below and the beam is still
                            // reported as created.
                            res = true;

                            // Feature transfer may add element pairs to elemsConnCope, which
                            // CreateASObjects later turns into notch connections.
                            featureProvider.TransferFeaturesToSteelElement(rvtBeam, asBeam, ref elemsConnCope);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
            }

            return res;
        }

        static bool CreateASConcreteExternalElementFromRvtElement(Document doc, Element rvtElem, bool bCreateASConcreteExternal)
        {
            bool res = false;

            try
            {
                if (rvtElem != null)
                {
                    var steelBeamData = SteelElementProperties.GetSteelElementProperties(rvtElem);
                    // Same shortcut as for beams: an element already linked to a steel object is a
                    // success.
                    if (null != steelBeamData)
                        return true;

                    // With bCreateASConcreteExternal false nothing is created, res stays false and
                    // the element is reported as an error.
                    if (bCreateASConcreteExternal)
                    {
                        var asExtGeomObj = new ExternalConElement();
                        asExtGeomObj.WriteToDb();                       // create Advance Steel model object

                        // The unique id is stored on the Revit element right after the object is
                        // written, passing false where beams pass true.
                        SteelElementProperties.AddToElement(rvtElem, asExtGeomObj.GetUniqueId(), false);

                        var objData = ExtensionMethods.GetObjectData(rvtElem, doc);
                        string name = objData?.Material ?? null;
                        // The material is registered only when the element has a non-empty
                        // material name, and the assert checks that the registered name matches
                        // it.
                        if (!string.IsNullOrEmpty(name))
                        {
                            name = HelperMethods.RegisterMaterialForASElement(name, doc);
                            SCAssert.Assert(null != objData.Material && objData.Material == name, "Revit model extension error: material for AS element not registered in map!");
                        }

                        var dProfile = asExtGeomObj.CS;
                        asExtGeomObj.CS = dProfile;
                        res = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
            }

            return res;
        }
    }
}
