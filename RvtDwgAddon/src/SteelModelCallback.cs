using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using RvtASGeomConversions;
using AdvSteel = Autodesk.AdvanceSteel;
using AutoCAD = Autodesk.AutoCAD;

namespace RvtDwgAddon
{
    internal partial class SteelModelCallback : Autodesk.Revit.DB.Steel.ISteelModelCallback
    {
        /// <summary>
        /// Builds a geometry-driven steel feature from the first curve loop: a plate body, a hole,
        /// a plate contour notch, a beam multi-contour notch, or a bolt, anchor or shear-stud
        /// pattern. Any failed precondition returns false before the fabrication model is touched.
        /// On success it returns true and, for hole and notch types that yield a new object, sets
        /// subelementKey to the Revit subelement id mapped to that object's GUID; the other types
        /// leave the key at -1.
        /// </summary>
        public bool CreateExternalElement(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId id, GeomObjectType type,
            IList<CurveLoop> crvLoop, IList<SteelInputMemberInfo> parentIds, XYZ normal, out int subelementKey)
        {
            // The whole call, including every early return and the final warning flush, runs
            // inside this gatekeeper scope, which is disposed on each exit path.
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                // Assigned first because it is an out parameter, so every early failure below
                // reports -1.
                subelementKey = -1;

                // A null document or an empty list of curve loops ends the call before anything is
                // looked up.
                if (doc == null || crvLoop.Any() == false)
                    return false;

                // The document must have SteelModelInfo; a null here is reported through the
                // assert and the call fails.
                var slmodel = SteelModelInfo.Instance(doc);
                if (slmodel == null)
                {
                    SCAssert.Assert(false, "Revit model extension error: SteelModelLink should not be null!");
                    return false;
                }

                bool elementValid = true;
                // Notch, multi-notch and profile features are hosted by the parent member given in
                // parentIds, so for them id may be invalid and no Revit element is fetched. Every
                // other type requires a valid id that resolves to an element.
                if (type == GeomObjectType.GEOM_NOTCH ||
                    type == GeomObjectType.GEOM_MULTI_NOTCH ||
                    type == GeomObjectType.GEOM_PROFILE)
                    elementValid = false;

                if (elementValid && id == ElementId.InvalidElementId)
                    return false;

                Element element = null;
                if (elementValid)
                {
                    element = doc.GetElement(id);
                    if (element == null)
                    {
                        SCAssert.Assert(false, "Revit model extension error: Revit element should not be null!");
                        return false;
                    }
                }

                // Parents are split by GUID. An empty GUID marks a plain Revit element that may
                // still need fabrication data, and it is collected in geomParents. A non-empty
                // GUID marks a parent already known to Advance Steel; only when its Revit element
                // belongs to a group is it flagged with ParentOfAJointWasDeleted so it
                // regenerates. Parent ids that resolve to no element are skipped.
                List<Autodesk.Revit.DB.Element> geomParents = new List<Autodesk.Revit.DB.Element>();
                foreach (var elementMemberInfo in parentIds)
                {
                    Autodesk.Revit.DB.Element elemParent = doc.GetElement(elementMemberInfo.ElementId);
                    if (elemParent != null)
                    {
                        if (elementMemberInfo.GUID == System.Guid.Empty)
                            geomParents.Add(elemParent);
                        else
                        {
                            //we need to mark the steel element as changed
                            if (elemParent.GroupId != ElementId.InvalidElementId)
                            {
                                SteelElementProperties prop = SteelElementProperties.GetSteelElementProperties(elemParent);
                                if (prop != null)
                                    prop.SetChanged(Autodesk.Revit.DB.Structure.SteelElementRegenChangeType.ParentOfAJointWasDeleted);
                            }
                        }

                    }
                }

                // Adds fabrication data to the plain Revit parents; if the helper reports any id
                // as not upgraded, the feature cannot be attached and the call fails with nothing
                // created.
                var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, geomParents, false, false);
                if (arrIdsNotUpgraded != null && arrIdsNotUpgraded.Count > 0)
                {
                    return false;
                }

                // Every plain parent must already carry steel properties with graphics: one
                // missing property set or one HasGraphics of false clears the flag. With no plain
                // parents the flag stays true and creation goes ahead.
                bool haveGraphics = true;
                foreach (var element2 in geomParents)
                {
                    SteelElementProperties prop = SteelElementProperties.GetSteelElementProperties(element2);
                    if (prop != null)
                    {
                        haveGraphics &= prop.HasGraphics;
                    }
                    else
                        haveGraphics = false;
                }
                if (haveGraphics == false)
                    return false;


                try
                {
                    // The curves of the first loop are copied into a CurveArray, the input the
                    // ToPolyline conversions in the Create helpers work from; any further loops
                    // are ignored.
                    CurveArray curves = new CurveArray();
                    CurveLoop curveLoop = crvLoop.First(); // all elements have only one curve loop, only one can be used in this type of features(notch, hole, )
                    foreach( var crv in curveLoop)
                        curves.Append(crv);

                    // Collects the Advance Steel GUIDs of parents whose graphics depend on the new
                    // feature, for the updater call after the transaction.
                    HashSet<Guid> geomParentsGuids = new HashSet<Guid>();

                    //Open the attached database
                    var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
                    // Without an attached fabrication database nothing is created, yet the method
                    // still flushes warnings and returns true.
                    if (fabrDoc != null)
                    {
                        // Single-parent features use only the first entry; this is null when
                        // parentIds is empty, and the helpers then return without creating
                        // anything.
                        var geomParent = parentIds.FirstOrDefault();

                        Guid newGuid = Guid.Empty;

                        // All Advance Steel edits for the feature are committed together; an
                        // exception thrown inside skips Commit and is caught by the outer handler.
                        using (FabricationTransaction trans = new FabricationTransaction(doc, false, "build fabrication object", true))
                        {
                            // A type not listed here falls through without creating anything; the
                            // transaction is still committed and the call returns true.
                            switch (type)
                            {
                                case GeomObjectType.GEOM_BODY:      // Solid Model - plate
                                    {
                                        // modification of plate - still plate
                                        ModifyOrCreatePlate(doc, fabrDoc.DefProvider, curves, element, normal);
                                        // A plate body is expected to arrive without a parent
                                        // member; the assert only reports this and does not stop
                                        // the plate update.
                                        SCAssert.Assert(geomParent == null, "Revit model extension error: what is this?");
                                    }
                                    break;
                                case GeomObjectType.GEOM_NOTCH:     // Boolean feature - hole
                                    {
                                        // The hole needs the parent member to attach to; when it
                                        // is created, its GUID becomes newGuid so a subelement key
                                        // can be returned after commit.
                                        FilerObject holePattern = CreateHolePattern(doc, curves, element, geomParent, normal);
                                        if (geomParent != null)
                                        {
                                            Guid geomParentGUID = geomParent.GUID;
                                            if (Guid.Empty != geomParentGUID)
                                            {
                                                geomParentsGuids.Add(geomParentGUID);
                                            }
                                        }
                                        if (holePattern != null)
                                        {
                                            newGuid = holePattern.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_PROFILE:   // Boolean feature - plate contour notch - almost the same as a plate 
                                    {
                                        // Same pattern as the hole: the parent GUID is recorded
                                        // for the updater and the notch's GUID becomes newGuid.
                                        FilerObject profile = CreatePlateContourNotch(doc, curves, element, geomParent);
                                        if (geomParent != null)
                                        {
                                            Guid geomParentGUID = geomParent.GUID;
                                            if (Guid.Empty != geomParentGUID)
                                            {
                                                geomParentsGuids.Add(geomParentGUID);
                                            }
                                        }
                                        if (profile != null)
                                        {
                                            newGuid = profile.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_MULTI_NOTCH:  // Boolean feature - beam multi contour notch
                                    {
                                        // Beam multi-contour notches need no host element, only
                                        // the parent beam from parentIds.
                                        FilerObject multiNotch = CreateBeamMultiContourNotch(doc, curves, geomParent);
                                        if (geomParent != null)
                                        {
                                            Guid geomParentGUID = geomParent.GUID;
                                            if (Guid.Empty != geomParentGUID)
                                            {
                                                geomParentsGuids.Add(geomParentGUID);
                                            }
                                        }
                                        if (multiNotch != null)
                                        {
                                            newGuid = multiNotch.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_PARAMETRIC:
                                    // A bolt pattern connects every resolvable parent, so all
                                    // non-empty parent GUIDs are recorded, not just the first. No
                                    // newGuid is produced, so the subelement key stays -1.
                                    CreateBoltPattern(doc, curves, element, parentIds, normal);
                                    // Parametric features - create bolt pattern
                                    foreach (var elementMemberInfo in parentIds)
                                    {
                                        Guid elementGuid = elementMemberInfo.GUID;
                                        if (Guid.Empty != elementGuid)
                                        {
                                            geomParentsGuids.Add(elementGuid);
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_ANCHORPATTERN:
                                    // Anchor patterns follow the bolt-pattern rule: every parent
                                    // with a GUID is recorded, and the key stays -1.
                                    CreateAchorPattern(doc, curves, element, parentIds, normal);
                                    // Parametric features - create anchor pattern
                                    foreach (var elementMemberInfo in parentIds)
                                    {
                                        Guid elementGuid = elementMemberInfo.GUID;
                                        if (Guid.Empty != elementGuid)
                                        {
                                            geomParentsGuids.Add(elementGuid);
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_SHEARSTUD:
                                    // Shear studs attach to a single parent; only that parent's
                                    // GUID is recorded and no subelement key is produced.
                                    CreateShearStudPattern(doc, curves, element, geomParent, normal);
                                    if (geomParent != null)
                                    {
                                        Guid geomParentGUID = geomParent.GUID;
                                        if (Guid.Empty != geomParentGUID)
                                        {
                                            geomParentsGuids.Add(geomParentGUID);
                                        }
                                    }
                                    break;
                            }

                            // Commit comes before the subelement lookup below, so the key is read
                            // only for committed objects.
                            trans.Commit();
                        }


                        // if we have some new guid request of those elements, we need to get the previously assigned subelement key
                        if (Guid.Empty != newGuid)
                        {
                            // Maps the new object's GUID to the Revit subelement key; a result of
                            // -1 means no mapping was found, which the assert reports without
                            // failing the call.
                            subelementKey = fabrDoc.SubelementsInfo.GetRvtSubelementId(newGuid);
                            SCAssert.Assert(!(-1 == subelementKey), "Revit model extension error: No subelement key for nwely created subelement");
                        }

                        // Informs the updater that a fabrication element of this type will appear
                        // on these parents; called even when the set is empty.
                        SteelModelDynamicUpdater.FabricationElementWillBeCreated(doc, type, geomParentsGuids);

                    }
                }
                catch (Exception ex)
                {
                    // Any exception is reported through the assert and turned into false, which
                    // also skips the warning flush below.
                    SCAssert.Assert(false, "Revit model extension error: CreateExternalElement error \n:" + ex.Message);
                    return false;
                }


                // Graphical updates
                var elements2update = RvtExtWarnings.FlushWarnings(doc);
                // Ids returned by FlushWarnings are handed to Revit for a graphical update, with
                // an empty second set; nothing is requested when no id came back.
                if (elements2update.Count > 0)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                }

                return true;
            }
        }

        /// <summary>
        /// Creates an Advance Steel joint for a structural connection handler. Only GEOM_JOINT with
        /// a StructuralConnectionHandler element does anything; any other combination returns false
        /// without an assert. AddFabricationData is called first with no element list, and any id
        /// it reports as not upgraded aborts the call.
        /// </summary>
        public bool CreateExternalElement(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId id, GeomObjectType type)
        {
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                if (doc == null || id == Autodesk.Revit.DB.ElementId.InvalidElementId)
                    return false;

                IList<ElementId> arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, null, false, false);
                if (arrIdsNotUpgraded != null && arrIdsNotUpgraded.Count > 0)
                {
                    return false;
                }

                bool res = false;


                try
                {
                    //Open the attached database
                    var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
                    if (fabrDoc != null)
                    {
                        var element = doc.GetElement(id);
                        var elementProxy = element as StructuralConnectionHandler;

                        if (elementProxy != null && type == GeomObjectType.GEOM_JOINT)
                        {
                            // The type's stored parameters are read here and passed on; when this
                            // is null, CreateJointFromSCH tries to read them itself.
                            var filer = GetIFilerFromSCHType(doc, elementProxy);
                            // Connections created from Revit connections
                            res = CreateJointFromSCH(doc, elementProxy, fabrDoc, filer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                    return false;
                }


                // Graphical updates
                var elements2update = RvtExtWarnings.FlushWarnings(doc);
                // Warnings are flushed and graphics refreshed whatever the joint result was,
                // before res is returned.
                if (elements2update.Count > 0)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                }

                return res;
            }
        }

        /// <summary>
        /// Creates pick-point features on existing members: a beam shortening, a beam cope, a plate
        /// corner fillet or a weld. The first three return their new feature so that a subelement
        /// key can be reported; a weld produces no key. Every listed type returns true once past
        /// the checks, even when the helper creates nothing.
        /// </summary>
        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type,
        IList<SteelInputMemberInfo> ids, XYZ pickPoint, out int subelementKey)
        {
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                subelementKey = -1;

                if (doc == null)
                    return false;


                // The cut types work only from the picked members in ids, so they skip the host
                // element; a weld and any other type need a valid id that resolves to an element.
                bool elementValid = true;
                if (type == GeomObjectType.GEOM_NORMAL_CUT ||
                    type == GeomObjectType.GEOM_BEAM_CUT ||
                    type == GeomObjectType.GEOM_CORNER_CUT)
                    elementValid = false;

                if (elementValid && id == ElementId.InvalidElementId)
                    return false;

                Element element = null;
                if (elementValid)
                {
                    element = doc.GetElement(id);
                    if (element == null)
                    {
                        SCAssert.Assert(false, "Revit model extension error: Revit element should not be null!");
                        return false;
                    }
                }


                // Only members without a GUID are plain Revit elements needing fabrication data;
                // members already known by GUID are left out of this list and of the graphics
                // check.
                List<Autodesk.Revit.DB.Element> steelMembers = new List<Autodesk.Revit.DB.Element>();
                foreach (var elementMemberInfo in ids)
                {
                    // If we have just new elements, just add them to the list
                    if (elementMemberInfo.GUID == Guid.Empty)
                        steelMembers.Add(doc.GetElement(elementMemberInfo.ElementId));

                }

                var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, steelMembers, false, false);
                if (arrIdsNotUpgraded != null && arrIdsNotUpgraded.Count > 0)
                {
                    return false;
                }

                // Same graphics rule as the curve-loop overload: any collected member without
                // steel properties or without graphics fails the call.
                bool haveGraphics = true;
                foreach (var element2 in steelMembers)
                {
                    SteelElementProperties prop = SteelElementProperties.GetSteelElementProperties(element2);
                    if (prop != null)
                    {
                        haveGraphics &= prop.HasGraphics;
                    }
                    else
                        haveGraphics = false;
                }
                if (haveGraphics == false)
                    return false;


                try
                {
                    //Open the attached database
                    var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
                    if (fabrDoc != null)
                    {
                        var link = fabrDoc.RevitLink;
                        HashSet<Guid> geomParentsGuids = new HashSet<Guid>();
                        Guid newGuid = Guid.Empty;

                        // All feature edits for this call are committed together inside this
                        // fabrication-only transaction.
                        using (var trans = new FabricationOnlyTransaction(doc, false, true, true))
                        {
                            switch (type)
                            {
                                // Each cut helper returns the new feature, or null when the first
                                // picked member is missing or of the wrong kind; a null leaves
                                // newGuid empty and the key at -1.
                                case GeomObjectType.GEOM_NORMAL_CUT:   // shortening
                                    {
                                        var filerObject = CreateShortening(doc, element, ids, pickPoint);
                                        if (filerObject != null)
                                        {
                                            newGuid = filerObject.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_BEAM_CUT:   // NOTCH
                                    {
                                        var filerObject = CreateBeamCope(doc, element, ids, pickPoint);
                                        if (filerObject != null)
                                        {
                                            newGuid = filerObject.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_CORNER_CUT:  // Plate Corner cut - fillet
                                    {
                                        var filerObject = CreateCornerCut(doc, element, ids, pickPoint);
                                        if (filerObject != null)
                                        {
                                            newGuid = filerObject.GetUniqueId();
                                        }
                                    }
                                    break;
                                case GeomObjectType.GEOM_WELD:    //Weld
                                    {
                                        // The weld is attached to element through steel properties
                                        // instead of returning a feature, so no subelement key is
                                        // looked up for it.
                                        CreateWeld(doc, element, ids, pickPoint);
                                    }
                                    break;
                            }
                            trans.Commit();
                        }

                        // The key lookup happens after commit; -1 means no mapping was found,
                        // which the assert reports without failing the call.
                        if (Guid.Empty != newGuid)
                        {
                            // if we have some new guid request of those elements, we need to get the previously assigned subelement key
                            subelementKey = fabrDoc.SubelementsInfo.GetRvtSubelementId(newGuid);
                            SCAssert.Assert(!(-1 == subelementKey), "Revit model extension error: No subelement key for nwely created subelement");
                        }

                        // Every picked member already known to Advance Steel is reported to the
                        // updater as a parent of the new element.
                        foreach (var elementMemberInfo in ids)
                        {
                            Guid elementGuid = elementMemberInfo.GUID;
                            if (Guid.Empty != elementGuid)
                            {
                                geomParentsGuids.Add(elementGuid);
                            }
                        }

                        SteelModelDynamicUpdater.FabricationElementWillBeCreated(doc, type, geomParentsGuids);
                    }

                }
                catch (Exception)
                {
                    return false;
                }


                // Graphical updates
                var elements2update = RvtExtWarnings.FlushWarnings(doc);
                if (elements2update.Count > 0)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                }

                return true;
            }
        }

        /// <summary>
        /// Queues creation of an Advance Steel joint for a detailed or custom connection handler
        /// instead of building it directly. It validates the inputs, adds missing fabrication data
        /// and resolves the inputs' Advance Steel GUIDs. It then gives the handler a steel GUID and
        /// registers ChangeInfo_CreateJoint or ChangeInfo_CreateCustomJoint on RevitChanges. A
        /// typeId forces detailed handling and is applied to the handler first; a null jointParams
        /// is read from the handler type. It returns true when the change is queued or the handler
        /// already has an Advance Steel counterpart.
        /// </summary>
        internal static bool CreateJointFromSCH(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element, SteelAttDocument attachments, AdvSteel.ConstructionTypes.IFiler jointParams = null, ElementId typeId = null)
        {
            bool bRes2 = false;

            var connRvt = element as StructuralConnectionHandler;

            if (connRvt != null)
            {
                // Passing a typeId counts as detailed even if the handler is not detailed yet,
                // because the handler is switched to that type further down.
                bool detailed = connRvt.IsDetailed() || typeId != null;
                bool custom = connRvt.IsCustom();

                if (detailed || custom)
                {
                    // Get the extHandle
                    var link = attachments.RevitLink;

                    // A handler that already carries steel properties and maps to a non-empty
                    // external handle is already in Advance Steel. It returns true at once,
                    // bypassing the failure warning at the end.
                    if (SteelElementProperties.GetSteelElementProperties(connRvt) != null)
                    {
                        var extHandle = link.GetExtHandle(connRvt.Id);
                        if (!String.IsNullOrEmpty(extHandle))
                        {
                            // Already a steel element in the model
                            return true;
                        }
                    }

                    var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(connRvt);

                    // Custom connections reject any input that cannot be resolved or is a concrete
                    // object. They post InvalidConnectionInputWarning and return false directly,
                    // without the generic failure warning at the end.
                    if (custom)
                    {
                        foreach (var item in inputMemberInfos)
                        {
                            var steelElement = doc.GetElement(item.ElementId);
                            // we currently do not support concrete object
                            if (steelElement == null || ElementSelection.IsConcreteObject(steelElement))
                            {
                                RvtDwgAddon.RvtExtWarnings.PostWarning(doc, element.Id, RvtDwgAddon.RvtExtWarnings.InvalidConnectionInputWarning);
                                return false;
                            }
                        }
                    }

                    if (CheckIfConnectionInputIsValid(connRvt))
                    {
                        // All inputs are created or exist in the Advance Steel model, we just need to create the joint

                        // First the fabrication data
                        bool bOk = true;
                        // Fabrication data is added only when some input cannot yet be opened as
                        // an Advance Steel object; bOk is true when the helper reports no id left
                        // un-upgraded, a null result included.
                        if (!CheckIfConnectionInputHasFabrication(attachments, connRvt))
                        {
                            List<Autodesk.Revit.DB.Element> steelObjectsToCreate =
                                inputMemberInfos.Select(x => doc.GetElement(x.ElementId)).ToList();

                            var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, steelObjectsToCreate, false, true);
                            bOk = (arrIdsNotUpgraded?.Count ?? 0) == 0;
                        }

                        bool bAddedInputElements = false;

                        if (bOk)
                        {
                            Dictionary<Guid, AdvSteel.Geometry.Point3d> steelJointInputInfos;
                            // Fills the map of input GUIDs to the scaled handler origin. On false,
                            // GetInputConnectionInfo has already posted its own warnings, and
                            // bRes2 stays false, so the generic warning follows too.
                            bAddedInputElements = GetInputConnectionInfo(attachments, connRvt, out steelJointInputInfos);

                            if (bAddedInputElements)
                            {
                                // Open the attached database
                                var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);

                                if (fabrDoc != null)
                                {
                                    ChangeInfo_BasicChange change;

                                    // Existing steel properties keep their stored GUID so the
                                    // Advance Steel joint shares the handler's identity. An empty
                                    // stored GUID gets a fresh one. Without properties, a fresh
                                    // GUID is attached and success depends on AddToElement.
                                    var elementProperties = SteelElementProperties.GetSteelElementProperties(connRvt);

                                    Guid newGuid;
                                    if (elementProperties != null)
                                    {
                                        newGuid = elementProperties.UniqueID;
                                        if (Guid.Empty == newGuid)
                                            newGuid = Guid.NewGuid();

                                        bRes2 = true;
                                    }
                                    else
                                    {
                                        newGuid = Guid.NewGuid();
                                        bRes2 = SteelElementProperties.AddToElement(connRvt, newGuid, false);
                                    }

                                    if (custom)
                                    {
                                        // The custom change carries the type's family name, the
                                        // saved user connection template, the input map and the
                                        // handler origin. The origin is converted without the
                                        // millimetre scaling that GetInputConnectionInfo applies
                                        // to the map's points.
                                        change = new ChangeInfo_CreateCustomJoint(newGuid, CustomConnectionUtils.GetSCHTypeFamilyName(doc, connRvt.Id),
                                            CustomConnectionUtils.SaveUserConnectionTemplateDb(doc, connRvt.Id), steelJointInputInfos,
                                            connRvt.GetOrigin().ToPoint(), connRvt.Id);
                                    }
                                    else
                                    {
                                        // Detailed connections

                                        // override the joint typeId if it was changed
                                        if (typeId != null)
                                        {
                                            // The Revit handler is switched to the requested type
                                            // before its rule and parameters are read below.
                                            connRvt.ChangeTypeId(typeId);
                                        }

                                        // override the jointParams
                                        if (jointParams == null)
                                        {
                                            // Parameters come from the handler's type, which may
                                            // now be the one just set; the result can be null when
                                            // the type stores none.
                                            jointParams = GetIFilerFromSCHType(doc, connRvt);
                                        }

                                        // A detailed joint is described by the connection rule
                                        // name, the parameter filer, the input map and the handler
                                        // id.
                                        change = new ChangeInfo_CreateJoint(newGuid, connRvt.GetConnectionRule(doc),
                                            jointParams, steelJointInputInfos, connRvt.Id);
                                    }
                                    // The change is only registered here; the Advance Steel joint
                                    // is built when RevitChanges is applied, not inside this
                                    // method.
                                    fabrDoc.RevitChanges.RegisterChange(change);

                                    // Modify the graphical representation
                                    HashSet<Guid> geomParentsGuids = new HashSet<Guid>();

                                    // Parent GUIDs come from the link for inputs with a Revit id
                                    // and from the carried GUID otherwise; an unlinked input can
                                    // therefore put Guid.Empty into the set.
                                    foreach (var item in inputMemberInfos)
                                    {
                                        Guid uid = Guid.Empty;
                                        if (item.ElementId != ElementId.InvalidElementId)
                                        {
                                            uid = link.GetExtUniqueId(item.ElementId);
                                        }
                                        else
                                            uid = item.GUID;

                                        geomParentsGuids.Add(uid);
                                    }
                                    SteelModelDynamicUpdater.FabricationElementWillBeCreated(doc, GeomObjectType.GEOM_JOINT, geomParentsGuids);
                                }
                                else
                                {
                                    SCAssert.Assert(false, "There should be a Steel database atached.");
                                }
                            }
                        }
                        else
                        {
                            RvtDwgAddon.RvtExtWarnings.PostWarning(doc, element.Id,
                                RvtDwgAddon.RvtExtWarnings.CouldNotAddFabricationDataToInputElements);
                        }
                    }
                    else
                    {
                        // Invalid input - some of the connection parts does not have UID assigned 
                        RvtDwgAddon.RvtExtWarnings.PostWarning(doc, element.Id, RvtDwgAddon.RvtExtWarnings.InvalidConnectionInputWarning);
                    }
                }
                else
                {
                    SCAssert.Assert(false, "Unrecognized type of connection. Should be either standard or custom.");
                }
            }
            else
            {
                SCAssert.Assert(false, "The input element is not a RvtStructuralConnectionHandler.");
            }

            // The generic ConnectionFailedWarning follows any outcome without recorded success on
            // a real handler. This includes the unknown-connection-kind assert and the cases that
            // already posted a more specific warning above.
            if (!bRes2 && connRvt != null && ElementId.InvalidElementId != connRvt.Id)
            {
                // something was not OK in the preceding steps
                RvtDwgAddon.RvtExtWarnings.PostWarning(doc, connRvt.Id, RvtDwgAddon.RvtExtWarnings.ConnectionFailedWarning);
            }

            return bRes2;
        }

        /// <summary>
        /// Used during upgrade to build the Advance Steel joint for a detailed handler directly,
        /// rather than queuing a change. It assigns a fresh steel GUID, makes sure the inputs have
        /// fabrication data, constructs a UserAutoConstructionObject from the stored connection
        /// parameters and restores the stored code-check settings. Non-detailed handlers, a failed
        /// property attach or invalid input return false. If asynchronous warnings exist for the
        /// new GUID or some inputs were not accepted, the joint is deleted again and false is
        /// returned.
        /// </summary>
        internal static bool CreateJointFromSCHUpgrade(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element, SteelAttDocument att)
        {
            bool res = false;

            var proxy = element as StructuralConnectionHandler;

            if (proxy == null)
                return res;

            // only detailed connections
            var detailed = proxy.IsDetailed();
            if (!detailed)
                return res;

            // A new GUID replaces whatever identity the handler had; if AddToElement fails, the
            // upgrade stops with false.
            Guid guid = Guid.NewGuid();
            var bRes = SteelElementProperties.AddToElement(proxy, guid, false);
            SCAssert.Assert(bRes, "Failed to add steel element properties to element! Please file this as a bug.");

            if (bRes == false)
                return res;

            string ruleType = proxy.GetConnectionRule(doc);


            // Invalid input posts InvalidConnectionInputWarning, but the steel properties added
            // just above stay on the handler.
            if (CheckIfConnectionInputIsValid(proxy))
            {
                bool bOk = true;
                if (!CheckIfConnectionInputHasFabrication(att, proxy))
                {
                    var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(proxy);
                    List<Autodesk.Revit.DB.Element> steelObjectsToCreate =
                        inputMemberInfos.Select(x => att.RvtDoc.GetElement(x.ElementId)).ToList();

                    var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, steelObjectsToCreate, false, true);
                    bOk = (arrIdsNotUpgraded?.Count ?? 0) == 0;

                }


                bool bAddedInputElements = false;

                if (bOk)
                {
                    Dictionary<Guid, AdvSteel.Geometry.Point3d> steelJointInputInfos;

                    bAddedInputElements = GetInputConnectionInfo(att, proxy, out steelJointInputInfos);

                    if (bAddedInputElements)
                    {
                        // Starts from an empty filer so the joint is still built when no
                        // connection parameters were stored for the handler.
                        AdvSteel.ConstructionTypes.IFiler iFiler = new AdvSteel.ConstructionTypes.Filer();

                        // read the stored parameters
                        var paramsConn = SteelConnectionExtensibleStorage.ReadParameters(doc, proxy, SteelConnectionParametersType.Connection);
                        if (paramsConn != null)
                        {
                            iFiler = paramsConn.Filer;
                        }

                        // The handler must have no pending asynchronous warnings (checked with an
                        // empty GUID) before its warnings are cleared and flushed. After that, the
                        // count taken for the new GUID below reflects only what the new joint
                        // produced.
                        SCAssert.Assert(RvtExtWarnings.CountOfAsyncWarnings(doc, proxy.Id, new Guid()) == 0,
                            "Revit model extension error: some joint failed update was not handled");
                        // Reset previously created warnings.
                        RvtExtWarnings.ClearWarnings(doc, proxy.Id);
                        // Evacuate all warnings - some could be duplicated - they should be overriden
                        RvtExtWarnings.FlushWarnings(doc, proxy.Id);

                        // Pairs each resolvable input object with its stored point; an input that
                        // cannot be opened is left out and only asserted, which the input-count
                        // check below can turn into a cancellation.
                        List<Tuple<FilerObject, Point3d>> converted = new List<Tuple<FilerObject, Point3d>>();
                        foreach (var item in steelJointInputInfos)
                        {
                            var asElem = SteelModelManager.Instance.GetASObject(doc, item.Key);
                            if (asElem != null)
                            {
                                // we need to make sure only the element is kept alive in Advance Steel after the closing of this scope
                                // this is why we don't pass the ObjectId from Advance Steel, because we don't want to deal with not sending a transaction when steel is 
                                // not opened
                                converted.Add(Tuple.Create(asElem, item.Value));
                            }
                            else
                            {
                                SCAssert.Assert(false, "Revit model extension error: unable to open AS object");
                            }
                        }

                        // The joint is created under the GUID just attached to the handler, so the
                        // handler and the Advance Steel joint share identity.
                        var asJoint = new AdvSteel.ConstructionTypes.UserAutoConstructionObject(ruleType, converted, iFiler, guid);
                        bool cancel = false;
                        if (RvtExtWarnings.CountOfAsyncWarnings(doc, proxy.Id, guid) > 0)
                        {
                            RvtDwgAddon.RvtExtWarnings.PostWarning(doc, element.Id, RvtDwgAddon.RvtExtWarnings.ConnectionFailedWarning);
                            cancel = true;
                        }

                        // Fewer accepted inputs than resolved ones cancels the joint; for example,
                        // 3 resolved inputs of which the joint kept 2 posts
                        // InvalidConnectionInputWarning.
                        if (asJoint.InputObjects.Count() < steelJointInputInfos.Count)
                        {
                            RvtDwgAddon.RvtExtWarnings.PostWarning(doc, element.Id, RvtDwgAddon.RvtExtWarnings.InvalidConnectionInputWarning);
                            cancel = true;
                        }

                        // restore the code check values
                        var paramsCC = SteelConnectionExtensibleStorage.ReadParameters(doc, proxy, SteelConnectionParametersType.CodeCheck);
                        var settingsCC = SteelConnectionExtensibleStorage.ReadParameters(doc, proxy, SteelConnectionParametersType.Settings);
                        if (paramsCC != null && settingsCC != null)
                        {
                            ConnectionSettings settings = new ConnectionSettings();
                            settings.Load(settingsCC.Filer);

                            // CSRule list of available modules, we need a map from module name to internal module name
                            string outVersion = null;
                            Dictionary<string, string> codeCheckModuleList = null;
                            // The joint lists its available design modules as display name to
                            // internal name; the stored module name is translated only when it
                            // appears in that list.
                            asJoint.GetAvailableDesignModules(ref codeCheckModuleList, ref outVersion);

                            if (settings.ModuleName != null && codeCheckModuleList.ContainsKey(settings.ModuleName))
                            {
                                asJoint.NSAModuleInternalName = codeCheckModuleList[settings.ModuleName];
                            }
                            if (paramsCC.Filer !=null)
                            {
                                // we actually store it in a filer which is the value of a dictionary
                                // we create one filer for that standard and write the dictionary inside
                                AdvSteel.ConstructionTypes.IFiler codeCheckFiler = asJoint.SaveNSAModuleFiler(asJoint.NSAModuleName + asJoint.NSAModuleStandard);

                                // Each stored entry with a non-null key and value is written into
                                // the module filer. The filer is then loaded back under the same
                                // key, the module name followed by the standard: names "M" and "S"
                                // give "MS".
                                foreach (var standardEntry in (Dictionary<string, object>)paramsCC.Filer.GetItems())
                                {
                                    if (standardEntry.Key != null && standardEntry.Value != null)
                                    {
                                        codeCheckFiler.WriteItem(standardEntry.Value, standardEntry.Key);
                                    }
                                }

                                asJoint.LoadNSAModuleFiler(asJoint.NSAModuleName + asJoint.NSAModuleStandard, codeCheckFiler);
                            }

                            // Each stored effort is added for the joint's current module and
                            // standard.
                            foreach(var effort in settings.Efforts)
                            {
                                asJoint.AddNSAModuleEffort(asJoint.NSAModuleName, asJoint.NSAModuleStandard, effort);
                            }

                            // The stored flag is turned into a bool with Convert.ToBoolean before
                            // being set on the joint.
                            asJoint.UseDetailedTorsors = Convert.ToBoolean(settings.UseDetailedTorsors);

                        }

                        // if cancelled, the connection item is deleted
                        if (cancel)
                            asJoint.DelFromDb();
                        else
                            res = true;
                    }
                }
            }
            else
            {
                RvtDwgAddon.RvtExtWarnings.PostWarning(doc, proxy.Id, RvtDwgAddon.RvtExtWarnings.InvalidConnectionInputWarning);
            }

            return res;
        }


        // thx to the input Advance Steel elements, we are able to create the input ids
        internal static bool GetInputConnectionInfo(SteelAttDocument attachments,
                                    StructuralConnectionHandler structuralConnectionHandler,
                                    out Dictionary<Guid, AdvSteel.Geometry.Point3d> steelJointInputInfos)
        {
            // Resolves every input member of the handler to an existing Advance Steel object and
            // maps that object's GUID to the handler origin, scaled to millimetres, so all inputs
            // share one point. If any input cannot be resolved or opened, it returns false,
            // posting InvalidConnectionInputWarning and ConnectionFailedWarning, and the partly
            // filled dictionary is still handed out. Warnings are flushed and a graphics update
            // requested on every call, whatever the result.
            bool res = true;

            steelJointInputInfos = new Dictionary<Guid, AdvSteel.Geometry.Point3d>();

            var link = attachments.RevitLink;
            var doc = structuralConnectionHandler.Document;
            // Computed once and reused as the point for every input.
            var scaledMid = structuralConnectionHandler.GetOrigin().ScaleToMM().ToPoint();

            // All lookups run inside this read-only fabrication transaction.
            using (FabricationReadOnlyTransaction fabricationTransaction = new FabricationReadOnlyTransaction(doc))
            {
                var connected = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(structuralConnectionHandler);
                foreach (var elem in connected)
                {
                    Guid uniqueId = Guid.Empty;

                    // Inputs with a Revit id are resolved through the link; inputs without one use
                    // the GUID they carry.
                    if (elem.ElementId != ElementId.InvalidElementId)
                    {
                        uniqueId = link.GetExtUniqueId(elem.ElementId);
                    }
                    else
                    {
                        uniqueId = elem.GUID;
                    }

                    if (SteelModelManager.Instance.ObjectExists(doc, uniqueId))
                    {
                        var proxyElem = SteelModelManager.Instance.GetASObject(doc, uniqueId);
                        if (proxyElem != null)
                        {
                            // Keyed by the opened object's own GUID rather than by the looked-up
                            // one.
                            steelJointInputInfos.Add(proxyElem.GetUniqueId(), scaledMid);
                        }
                        else
                        {
                            res = false;
                        }
                    }
                    else
                    {
                        res = false;
                    }
                }


                // we need to make sure we have the correct number of elements
                if (connected.Count != steelJointInputInfos.Count)
                    res = false;

                if (!res)
                {
                    RvtExtWarnings.PostWarning(doc, structuralConnectionHandler.Id, RvtExtWarnings.InvalidConnectionInputWarning);
                    RvtExtWarnings.PostWarning(doc, structuralConnectionHandler.Id, RvtExtWarnings.ConnectionFailedWarning);
                }
            }

            // Graphical updates
            var elements2update = RvtExtWarnings.FlushWarnings(doc);
            if (elements2update.Count > 0)
            {
                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
            }

            return res;
        }


        /// <summary>
        /// Input is valid unless some member has neither a Revit id nor a GUID; the scan stops at
        /// the first such member, and an empty input list counts as valid.
        /// </summary>
        internal static bool CheckIfConnectionInputIsValid(StructuralConnectionHandler structuralConnectionHandler)
        {
            bool res = true;
            var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(structuralConnectionHandler);
            foreach (var item in inputMemberInfos)
            {
                if (item.ElementId == ElementId.InvalidElementId && item.GUID == Guid.Empty)
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// True only when every input resolves to a non-empty GUID that opens as an Advance Steel
        /// object; the first failure ends the scan, and an empty list gives true.
        /// </summary>
        internal static bool CheckIfConnectionInputHasFabrication(SteelAttDocument attachments,
            StructuralConnectionHandler structuralConnectionHandler)
        {
            bool res = true;
            var link = attachments.RevitLink;
            var doc = structuralConnectionHandler.Document;

            var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(structuralConnectionHandler);

            using (FabricationReadOnlyTransaction fabricationTransaction = new FabricationReadOnlyTransaction(doc))
            {
                foreach (var item in inputMemberInfos)
                {
                    Guid uniqueId = Guid.Empty;

                    if (item.ElementId != ElementId.InvalidElementId)
                    {
                        uniqueId = link.GetExtUniqueId(item.ElementId);
                    }
                    else
                    {
                        uniqueId = item.GUID;
                    }

                    if (uniqueId != Guid.Empty)
                    {
                        var element = SteelModelManager.Instance.GetASObject(doc, uniqueId);
                        if (element == null)
                        {
                            res = false;
                            break;
                        }
                    }
                    else
                    {
                        res = false;
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Callback for an upgrader to add add the new graphics data to the element
        /// </summary>
        /// <param name="doc">Document for which we have to update the graphics</param>
        /// <param name="arrIds">List of ids we have to update the graphics</param>
        /// <returns>true if the update was successful</returns>
        public bool AddFabricationDataFromUpgrader(Document doc, ISet<ElementId> arrIds)
        {
            // Ids are turned into elements as they come; an id with no element adds null to the
            // list passed on.
            List<Element> geomParents = new List<Element>();
            foreach (var elementId in arrIds)
            {
                geomParents.Add(doc.GetElement(elementId));
            }

            // Passes true as the first flag, unlike the other callers in this class, which pass
            // false. The result is true when the helper reports no un-upgraded ids; a null result
            // also counts as success.
            var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, geomParents, true, true);

            bool res = (arrIdsNotUpgraded?.Count ?? 0) == 0;
            return res;
        }

        /// <summary>
        /// Callback to store the fabrication data on the required elements. A list of all elements for which upgrade rules couldn't be applied is returned.
        /// </summary>
        /// <returns>list of elements (not upgraded) </returns>
        public IList<ElementId> AddFabricationData(Document doc, IList<ElementId> arrIds, bool forceExecutionOfDelayedTasks)
        {
            // This empty list is replaced by the helper's result below, which is what the caller
            // receives, null included.
            IList<ElementId> arrIdsNotUpgraded = new List<ElementId>();
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                List<Element> geomParents = new List<Element>();
                foreach (var elementId in arrIds)
                {
                    geomParents.Add(doc.GetElement(elementId));
                }

                // When asked, all delayed tasks are executed before fabrication data is added.
                if (forceExecutionOfDelayedTasks)
                {
                    SteelModelManager.Instance.ExecuteAllTasks(doc, true);
                }

                arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, geomParents, false, true);

                // Warnings collected while adding fabrication data are flushed inside the
                // gatekeeper scope, and graphics are refreshed for the ids returned.
                var elements2update = RvtExtWarnings.FlushWarnings(doc);
                if (elements2update.Count > 0)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                }
            }
            return arrIdsNotUpgraded;
        }

        /// <summary>
        /// Notification call that the connection had its type changed in Revit, and we have to do the same in Advance Steel
        /// </summary>
        /// <param name="connectionId">the id of the changed connection</param>
        /// <param name="bTypeChanged">true if was the type changed</param>
        /// <returns>true if the operation was ok</returns>
        public bool ConnectionTypeOrInputChanged(Document doc, ElementId connectionId, bool bTypeChanged)
        {
            // Stays false when there is no attachment or link, when the notification came from
            // applying Advance Steel changes, or when the input is invalid; it becomes true once a
            // valid input reaches the change logic, or when a stale joint is removed.
            bool bRes = false;


            var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (fabrDoc != null)
            {
                var link = fabrDoc.RevitLink;
                if (link != null)
                {
                    bool connectionTypeOrInputChanged = true;

                    // This is a callback from sync, it will trigger a ids update, we don't have to update the graphics...
                    Guid targetGuid = link.GetExtUniqueId(connectionId);

                    // A connection whose GUID is in ChangesFromAS is being changed by
                    // synchronization itself, so it is skipped entirely and false returned.
                    if (Guid.Empty != targetGuid && SteelModelSyncState.Instance(doc).ChangesFromAS.Contains(targetGuid))
                    {
                        connectionTypeOrInputChanged = false;
                    }

                    if (connectionTypeOrInputChanged)
                    {
                        using (new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
                        {
                            var connRvt = doc.GetElement(connectionId) as StructuralConnectionHandler;

                            if (connRvt != null)
                            {
                                var membersToConnect = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(connRvt);
                                // The Revit ids are taken up front; the later updater call uses
                                // the GUIDs from the same member list.
                                IEnumerable<ElementId> ids = membersToConnect.Select(x => x.ElementId);

                                // Earlier warnings for the connection are cleared before it is
                                // processed again.
                                RvtDwgAddon.RvtExtWarnings.ClearWarnings(doc, connectionId);

                                bool bTypeAndInputChanged = false;
                                bool bRegenExisting = false;
                                bool bCreateNew = false;
                                bool custom = false;
                                Guid oldJointGuid = Guid.Empty;

                                // Existing steel properties mean an Advance Steel joint may
                                // already exist and should be updated rather than created; its
                                // GUID is kept for the lookup and a possible delete.
                                var elementProperties = SteelElementProperties.GetSteelElementProperties(connRvt);
                                if (elementProperties != null)
                                {
                                    bRegenExisting = true;
                                    oldJointGuid = elementProperties.UniqueID;
                                }

                                // Detailed handlers take the type/input update path and custom
                                // handlers the custom path. Any other handler that still has steel
                                // properties gets its Advance Steel joint deleted, loses its
                                // properties and counts as handled.
                                if (connRvt.IsDetailed())
                                {
                                    bTypeAndInputChanged = true;
                                }
                                else if (connRvt.IsCustom())
                                {
                                    custom = true;
                                }
                                else
                                {
                                    // Connections created in Revit as detailed - we don't currently have a way to update it - only remove it
                                    if (elementProperties != null)
                                    {
                                        bCreateNew = true;
                                        bRes = true;


                                        ChangeInfo_BasicChange prop = new ChangeInfo_BasicChange(SteelElementChangeType.kDelete, new HashSet<Guid> { oldJointGuid });
                                        fabrDoc.RevitChanges.RegisterChange(prop);
                                        
                                        SteelElementProperties.RemoveFromElement(connRvt);
                                        // no more an AS joint, treat it as a new one

                                        elementProperties = null;
                                    }
                                }


                                if (bTypeAndInputChanged || custom)
                                {
                                    if (CheckIfConnectionInputIsValid(connRvt))
                                    {
                                        bool bAddedFabrData = true;
                                        // True when every input already resolves in Advance Steel;
                                        // the same value is passed as the first flag of the
                                        // transaction below.
                                        var bAddedLinks = CheckIfConnectionInputHasFabrication(fabrDoc, connRvt);
                                        Dictionary<Guid, AdvSteel.Geometry.Point3d> steelJointInputInfos = null;

                                        using (FabricationOnlyTransaction fabricationTransaction = new FabricationOnlyTransaction(doc, bAddedLinks, true, true))
                                        {
                                            // First the fabrication data
                                            if (!bAddedLinks) // ooops, what do we do here, it's a disconnect type of operation
                                            {
                                                // Missing fabrication data is added to the inputs;
                                                // when that fails, input info is not gathered and no
                                                // joint change is queued.
                                                List<Autodesk.Revit.DB.Element> steelObjectsToCreate = membersToConnect.Select(x => doc.GetElement(x.ElementId)).ToList();
                                                var arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, steelObjectsToCreate, false, true);
                                                bAddedFabrData = (arrIdsNotUpgraded?.Count ?? 0) == 0;
                                            }

                                            if (bAddedFabrData)
                                            {
                                                bool bAddedInputElements = GetInputConnectionInfo(fabrDoc, connRvt, out steelJointInputInfos);
                                            }

                                            fabricationTransaction.Commit();
                                        }

                                        // Once the input is valid the method reports success, even
                                        // when fabrication data or input resolution failed and no
                                        // change is queued.
                                        bRes = true;

                                        // steelJointInputInfos stays null only when fabrication
                                        // data could not be added. GetInputConnectionInfo always
                                        // hands out a dictionary, so a partly filled map from a
                                        // failed resolution still enters this branch.
                                        if (steelJointInputInfos != null)
                                        {
                                            if (bRegenExisting)
                                            {
                                                // The joint is detailed
                                                SCAssert.Assert(elementProperties != null, "Revit model extension error: this case is not handled here");
                                                bool wasCustomBefore = false;

                                                // The old joint's kind is read from Advance Steel: a
                                                // UserDefinedConnectionInstance marks it as custom
                                                // before the change, and a missing object counts as
                                                // not custom.
                                                if (SteelModelManager.Instance.ObjectExists(doc, oldJointGuid))
                                                {
                                                    using (FabricationReadOnlyTransaction fabricationTransaction =
                                                        new FabricationReadOnlyTransaction(doc))
                                                    {
                                                        var oldCs =
                                                            SteelModelManager.Instance.GetASObject(doc, oldJointGuid)
                                                                as AdvSteel.ConstructionTypes.UserDefinedConnectionInstance;

                                                        if (oldCs != null)
                                                        {
                                                            wasCustomBefore = true;
                                                        }
                                                    }
                                                }

                                                // Same kind before and after: the existing joint is
                                                // updated under its old GUID. Different kind: the
                                                // old joint is deleted, and a new one is created
                                                // under a fresh GUID written onto the existing
                                                // properties.
                                                if (wasCustomBefore == custom)
                                                {
                                                    if (custom)
                                                    {
                                                        // The custom update carries the type's family name
                                                        // and the user connection template saved for this
                                                        // handler, so the joint can be rebuilt from the
                                                        // current template.
                                                        string projectFamilyName = CustomConnectionUtils.GetSCHTypeFamilyName(doc, connRvt.Id);

                                                        string base64 = CustomConnectionUtils.SaveUserConnectionTemplateDb(
                                                            doc,
                                                            connRvt.Id);


                                                        ChangeInfo_BasicChange change =
                                                            new ChangeInfo_CustomJointTypeOrInputChange(
                                                                oldJointGuid,
                                                                projectFamilyName,
                                                                base64,
                                                                steelJointInputInfos,
                                                                connRvt.GetOrigin().ToPoint(),
                                                                connRvt.Id);

                                                        fabrDoc.RevitChanges.RegisterChange(change);
                                                    }
                                                    else
                                                    {
                                                        var jointParams = GetIFilerFromSCHType(doc, connRvt);
                                                        // The detailed update carries the current type
                                                        // parameters, whether the type itself changed, and
                                                        // whether the instance overrides the type
                                                        // parameters.
                                                        var typeParamModification = connRvt.OverrideTypeParams;
                                                        ChangeInfo_BasicChange change
                                                            = new ChangeInfo_JointTypeOrInputChange(oldJointGuid,
                                                                connRvt.GetConnectionRule(doc), steelJointInputInfos, connRvt.Id, jointParams, bTypeChanged, typeParamModification);
                                                        fabrDoc.RevitChanges.RegisterChange(change);
                                                    }
                                                }
                                                else
                                                {
                                                    ChangeInfo_BasicChange prop = new ChangeInfo_BasicChange(SteelElementChangeType.kDelete, new HashSet<Guid> { oldJointGuid });
                                                    fabrDoc.RevitChanges.RegisterChange(prop);

                                                    Guid newGuid = Guid.NewGuid();
                                                    elementProperties.UniqueID = newGuid;

                                                    if (custom)
                                                    {
                                                        ChangeInfo_BasicChange change =
                                                            new ChangeInfo_CreateCustomJoint(newGuid,
                                                                CustomConnectionUtils.GetSCHTypeFamilyName(doc,
                                                                    connRvt.Id),
                                                                CustomConnectionUtils.SaveUserConnectionTemplateDb(
                                                                    doc,
                                                                    connRvt.Id), steelJointInputInfos,
                                                                connRvt.GetOrigin().ToPoint(), connRvt.Id);
                                                     
                                                        fabrDoc.RevitChanges.RegisterChange(change);
                                                    }
                                                    else
                                                    {
                                                        // A detailed joint recreated here is registered with
                                                        // null parameters, unlike CreateJointFromSCH, which
                                                        // passes the type's filer.
                                                        ChangeInfo_BasicChange change =
                                                            new ChangeInfo_CreateJoint(newGuid,
                                                                connRvt.GetConnectionRule(doc),
                                                                null, steelJointInputInfos, connRvt.Id);

                                                        fabrDoc.RevitChanges.RegisterChange(change);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Empty joint add the elementType properties, since it doesnt have one
                                                Guid newGuid = Guid.NewGuid();

                                                if (elementProperties == null)
                                                {
                                                    SteelElementProperties.AddToElement(connRvt, newGuid, false);
                                                }
                                                else
                                                {
                                                    elementProperties.UniqueID = newGuid;
                                                }

                                                if (custom)
                                                {
                                                    ChangeInfo_BasicChange change =
                                                        new ChangeInfo_CreateCustomJoint(newGuid,
                                                            CustomConnectionUtils.GetSCHTypeFamilyName(doc,
                                                                connRvt.Id),
                                                            CustomConnectionUtils.SaveUserConnectionTemplateDb(doc,
                                                                connRvt.Id), steelJointInputInfos,
                                                            connRvt.GetOrigin().ToPoint(), connRvt.Id);

                                                    fabrDoc.RevitChanges.RegisterChange(change);
                                                }
                                                else
                                                {
                                                    ChangeInfo_BasicChange change =
                                                        new ChangeInfo_CreateJoint(newGuid,
                                                            connRvt.GetConnectionRule(doc), null,
                                                            steelJointInputInfos, connRvt.Id);
                                                    fabrDoc.RevitChanges.RegisterChange(change);

                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Invalid input - some of the connection parts does not have UID assigned 
                                        RvtDwgAddon.RvtExtWarnings.PostWarning(doc, connRvt.Id, RvtDwgAddon.RvtExtWarnings.InvalidConnectionInputWarning);
                                    }
                                }

                                // The updater hears about new joint parents whenever something may
                                // have been created or removed; only members with a non-empty GUID
                                // are reported.
                                if (bCreateNew || custom || bTypeAndInputChanged)
                                {
                                    SteelModelDynamicUpdater.FabricationElementWillBeCreated(doc,
                                        GeomObjectType.GEOM_JOINT, membersToConnect.Select(x => x.GUID).Where(t => Guid.Empty != t));
                                }
                            }
   
                            // Graphical updates
                            var elements2update = RvtExtWarnings.FlushWarnings(doc);
                            // Warnings are flushed and graphics requested only on this path, after
                            // the connection was processed inside the gatekeeper scope.
                            if (elements2update.Count > 0)
                            {
                                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                            }
                        }
                    }
                }
            }
            return bRes;
        }


        public int GetCodeCheckStatus(Document doc, ElementId connectionId)
        {
            // Delegates to SteelModelUtilities for the connection's code-check status.
            return Utils.SteelModelUtilities.GetASCodeCheckStatus(doc, connectionId);
        }

        /// <summary>
        /// Explodes a connection. The Advance Steel joint is deleted while the parts it created
        /// stay; the Revit connection and any user-point drivers are deleted; the surviving parts
        /// are then brought into Revit as standalone elements. It returns false only for a null
        /// document, an invalid id or a missing element, and true on every other path that returns
        /// normally, including a missing attachment.
        /// </summary>
        public bool BreakConnection(Document doc, ElementId connectionId)
        {
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                if (doc == null || ElementId.InvalidElementId == connectionId)
                    return false;

                var connRvt = doc.GetElement(connectionId);
                if (connRvt == null)
                    return false;

                SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(doc);

                // The connection itself is deleted from Revit in every case past the guards;
                // driver point ids are appended below.
                List<ElementId> phIdsToDelete = new List<ElementId>();
                phIdsToDelete.Add(connectionId);
                if (fabrDoc != null)
                {
                    var link = fabrDoc.RevitLink;

                    string extModelId = fabrDoc.ExtModelId;

                    ChangesFromExt changes = SteelDwgServices.Instance.Changes;
                    // These changes was pulled from the AS dat it is only a Revit notification
                    SCAssert.Assert(!changes.AnyChanges(extModelId), "Revit model extension error: We shouldn't have any changes here!! We didn't handle this situation!");

                    // Maps the handle of each part the joint created to its GUID before the joint
                    // is deleted; the handles feed ValidateNewObjects and the map feeds
                    // AddNewEnts2Rvt.
                    Dictionary<string, Guid> subelementsMainParentsBefore = new Dictionary<string, Guid>();

                    using (FabricationOnlyTransaction trans2 = new FabricationOnlyTransaction(doc, false, true, true))
                    {
                        // delete created external elements
                        // Steel element in the model
                        var extHandle = link.GetExtHandle(connRvt.Id);
                        var obj = FilerObject.GetFilerObjectByHandle(extHandle);
                        if (obj != null)
                        {
                            var joint = obj as AdvSteel.ConstructionTypes.UserAutoConstructionObject;

                            if (joint != null)
                            {
                                // remove sub items - bolts welds
                                foreach (var item in joint.CreatedObjects)
                                {
                                    if (item != null)
                                    {
                                        // Bolts, welds and other created objects of a detailed
                                        // joint are recorded as parts that must outlive the joint.
                                        subelementsMainParentsBefore.Add(item.Handle, item.GetUniqueId());
                                    }
                                }

                                // and remove automatically dependent plates, etc... ?? 
                                foreach (var dep in joint.Drivers)
                                {
                                    // Only drivers that open as UserDefinedPoint are deleted along
                                    // with the joint, through their linked Revit ids; other
                                    // drivers stay.
                                    var driver = SteelModelManager.Instance.GetASObject(doc, dep) as AdvSteel.Modelling.UserDefinedPoint;
                                    if (driver != null)
                                    {
                                        phIdsToDelete.Add(link.GetRevitId(dep.Handle));
                                    }
                                }
                            }
                            else
                            {
                                var customJoint = obj as AdvSteel.ConstructionTypes.UserDefinedConnectionInstance;
                                if (customJoint != null)
                                {
                                    // For a custom joint the driven objects play the role of the
                                    // created parts; empty handles are skipped, and an object that
                                    // cannot be opened is only asserted.
                                    foreach (var driven in customJoint.Drivens)
                                    {
                                        string drivenHandle = driven.Handle;
                                        if (drivenHandle != string.Empty)
                                        {
                                            var drivenObj = SteelModelManager.Instance.GetASObject(doc, drivenHandle);
                                            if (drivenObj != null)
                                            {
                                                subelementsMainParentsBefore.Add(drivenObj.Handle, drivenObj.GetUniqueId());
                                            }
                                            else
                                            {
                                                SCAssert.Assert(false, "Revit model extension error: failed to open driven object");
                                            }
                                        }
                                    }
                                }
                            }

                            // Once we deleted a custom joint, the automatically dependent plates will be deleted by Revit
                            var asJoint = obj as AdvSteel.ConstructionTypes.PassiveConstructionObject;
                            // Driven deletion is switched off around DelFromDb so the joint's
                            // parts survive its deletion, then switched back on; objects that are
                            // not PassiveConstructionObject are deleted without this toggle.
                            if (asJoint != null)
                                asJoint.ShouldDeleteDrivenWhenDeleteJoint = false;

                            obj.DelFromDb();

                            if (asJoint != null)
                                asJoint.ShouldDeleteDrivenWhenDeleteJoint = true;


                            // Set non steel status

                            link.RemoveLink(connRvt.Id);


                            // The Revit handler loses its steel identity: the link entry was
                            // removed above and the steel properties are removed here when
                            // present.
                            if (SteelElementProperties.GetSteelElementProperties(connRvt) != null)
                            {
                                SteelElementProperties.RemoveFromElement(connRvt);
                            }


                            var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(connRvt as StructuralConnectionHandler);

                            if (inputMemberInfos != null)
                            {
                                // Input members that have a GUID are reported to the updater as
                                // freed from the connection.
                                SteelModelDynamicUpdater.FabricationConnectionExploded(doc,
                                    inputMemberInfos.Select(x => x.GUID).Where(t => Guid.Empty != t));
                            }
                        }


                        // Validates the handles of the parts that outlived the joint, inside the
                        // same transaction, before it commits.
                        FabricationTransaction.ValidateNewObjects(doc, subelementsMainParentsBefore.Keys);

                        trans2.Commit();
                    }

                    // Now delete it - all at once
                    doc.Delete(phIdsToDelete);

                    // The Revit deletions run in one call after the fabrication transaction has
                    // committed. The parts' GUIDs are then put into ChangesFromAS, the set
                    // ConnectionTypeOrInputChanged checks to skip sync-originated notifications.
                    // AddNewEnts2Rvt creates Revit counterparts, receiving null when no parts were
                    // collected.
                    HashSet<Guid> ids2Update = new HashSet<Guid>();
                    ids2Update.UnionWith(subelementsMainParentsBefore.Values);
                    SteelModelSyncState.Instance(doc).SetChangesFromAS(ids2Update);
                    SteelModelManager.AddNewEnts2Rvt(doc, null, subelementsMainParentsBefore.Count > 0 ? subelementsMainParentsBefore : null, true);

                    // Graphical updates
                    var elements2update = RvtExtWarnings.FlushWarnings(doc);
                    if (elements2update.Count > 0)
                    {
                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                    }
                }
            }

            return true;
        }

        public void ElementsDeleted(Document doc, IList<ElementId> arrIdsDeleted, IList<System.Guid> arrUidsDeleted)
        {
            // Reports the deleted GUIDs to the dynamic updater and queues a single kDelete change
            // for all of them; nothing happens without an attachment, and a null or empty GUID
            // list queues no change.
            var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (fabrDoc != null)
            {
                SteelModelDynamicUpdater.ElementsDeleted(doc, arrUidsDeleted);

                if (arrUidsDeleted != null && arrUidsDeleted.Count > 0)
                {
                    var deletedChange = new ChangeInfo_BasicChange(SteelElementChangeType.kDelete, arrUidsDeleted.ToHashSet());
                    fabrDoc.RevitChanges.RegisterChange(deletedChange);
                }
            }
        }

        public ISteelElement GetObject(Document doc, Guid uid)
        {
            // Returns a proxy for the Advance Steel element with this GUID, or null when it should
            // not be resolved now. That is while a linked project is opening; while the main
            // document is opening, when the GUID is instead queued for the schema refresh
            // RefreshElements performs; and when the link has no external handle for it. Without
            // an attachment or link, the proxy is returned unchecked.
            var stateManager = SteelModelSyncState.Instance(doc);

            bool bRes = false;
            if (SteelModelSyncState.DuringLinkProjectOpen && doc.IsLinked)
            {
                return null; // don't do anything in this case
            }

            // If it is the main part , check if we are already inside the open document to refresh parameters and schema of existing elements
            if (SteelModelSyncState.DuringOpen && !doc.IsLinked)
            {
                bRes = true;
            }

            if (bRes)
            {
                stateManager.AddElementIdRequiringRefresh(uid);
                return null;
            }


            // The link check runs only after the open-time cases above have been ruled out.
            var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (fabrDoc != null)
            {
                var link = fabrDoc.RevitLink;
                if (link != null)
                {
                    // check if we have the steel element in the Revit model
                    var extHandle = link.GetExtHandle(uid);
                    if (string.IsNullOrEmpty(extHandle))
                        return null;
                }
            }
            
            return new SteelElementProxy(doc, uid);
        }

        public bool ProjectBecomesCentral(Document doc)
        {
            // Before the project becomes central, collects the GUIDs of all Advance Steel elements
            // and resolves them into a changes increment. Its binary data is stored on
            // SteelModelInfo as the local increment, or the local increment is reset when there is
            // no data. ModelChanges is then set to null so nothing more is registered on this
            // attachment. The result is always true.
            bool bRes = true;
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                var info = SteelModelInfo.Instance(doc);
                if (info != null)
                {
                    var link = att.RevitLink;

                    if (link != null)
                    {
                        IEnumerable<AdvSteel.CADLink.Database.ObjectId> elementIds = ElementSelection.GetAllASElements(doc);
                        SteelModelChangesIncrement modelChangesIncrement = new SteelModelChangesIncrement(
                                                elementIds.Select(id => link.GetExtUniqueId(id.Handle)));

                        modelChangesIncrement.ResolveChanges(doc, true);

                        // Store in the private stream area the incremental changes produced by the local edit
                        var bytes = modelChangesIncrement.GetBinaryData();
                        if (bytes != null)
                        {
                            // The manager exposes the bytes as a buffer and size pair for
                            // SetExtModelLocalChangesIncrement, and the using scope ends that
                            // buffer's lifetime right after the call.
                            using (Utils.MarshalBufferManager buff = new Utils.MarshalBufferManager(bytes))
                            {
                                info.SetExtModelLocalChangesIncrement(modelChangesIncrement.Id, buff.Buffer, buff.BufferSize);
                            }
                        }
                        else
                        {
                            info.ResetLocalIncrementalChanges();
                        }

                        // We no longer can consider this attachment valid, so set it to empty - this way we ensure that nobody is registrating any changes from now on
                        att.ModelChanges = null;
                    }
                }
            }

            return bRes;
        }

        public bool ReloadLatest(Document doc, String strCentralExtModelId, int nAlreadySyncdChanges)
        {
            // Delegates to SteelModelManager with the central model id and the count of changes
            // already synced.
            bool bRes = SteelModelManager.Instance.ReloadLatest(doc, strCentralExtModelId, nAlreadySyncdChanges);

            return bRes;
        }

        public bool PrepareForCheckin(Document doc)
        {
            // Check-in preparation is handled entirely by SteelModelManager; its result is
            // returned as is.
            bool bRes = SteelModelManager.Instance.PrepareForCheckin(doc);
            return bRes;
        }

        public bool SaveModelData(Document doc)
        {
            // this means we have to simulate a close and reopen of the steel database - delegate this task to SteelModelManager.
            bool bRes = SteelModelManager.Instance.SaveAttachedModel(doc);

            return bRes;
        }

        public void CheckinEnded(Document doc)
        {
            // Check-in completion is forwarded to SteelModelManager.
            SteelModelManager.Instance.CheckinEnded(doc);
        }

        /// <summary>
        /// Nothing is done when delayed propagation starts; element refresh happens when it ends.
        /// </summary>
        public void DelayedPropagationStarted(Document doc)
        {

        }

        public void DelayedPropagationEnded(Document doc)
        {
            // Refresh elements if the differed job is finished
            RefreshElements(doc);
        }

        public void GetElementsToCheckout(Document doc, out ISet<ElementId> ids)
        {
            // Hands out the elements the dynamic updater collected for checkout and then clears
            // the updater's state for the document, so each set is reported once.
            ids = SteelModelDynamicUpdater.GetElements2Checkout(doc);
            SteelModelDynamicUpdater.Clear(doc);
        }



        public bool AreChangesRegistered(Document doc)
        {
            // True when the attachment has any queued Revit-side change; false without an
            // attachment.
            bool res = false;

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                var changesFromRvt = att.RevitChanges;
                res = changesFromRvt.Any();
            }
            return res;
        }

        public void UpdateExternalModel(Document doc)
        {
            // Reloads the attached fabrication model from scratch. An open attachment is closed
            // first. If the model info has an external model id, the Work flavour is loaded again
            // and its subelement mapping reset; otherwise the sync state is reset. NewlyCreated is
            // true only when no attachment was open beforehand. The subelement graphics cache is
            // cleared with an empty GUID list in both cases.
            bool bNewlyCreatedModel = true;
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                bNewlyCreatedModel = false;
                SteelModelManager.Instance.CloseAttachedModel(doc);
            }

            var fmi = SteelModelInfo.Instance(doc);

            if (string.IsNullOrWhiteSpace(fmi.ExtModelId))
            {
                var syncState = SteelModelSyncState.Instance(doc);
                if (syncState != null)
                    syncState.ResetState();
            }
            else
            {
                SteelModelManager.Instance.LoadAttachedModel(doc, SteelModelFlavour.Work, 0,
                    null);
                att = SteelModelManager.Instance.GetAttachments(doc);
                if (att != null)
                {
                    att.NewlyCreated = bNewlyCreatedModel;
                    att.SubelementsInfo.ResetAll();
                }
            }


            List<Guid> geomParentsGuids = new List<Guid>();
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearSubElementsCacheForExternalEntities(doc, geomParentsGuids);
        }

        /// <summary>
        /// Creates a weld point at the pick point and connects it, at the shop-site location, to
        /// every picked member that resolves to an Advance Steel object, then links it to element
        /// through steel properties. Nothing is created when no member resolves or the list is
        /// empty.
        /// </summary>
        private void CreateWeld(Document doc, Element element, IList<SteelInputMemberInfo> membersToConnect, XYZ pickPoint)
        {
            if (membersToConnect.Count == 0)
                return;

            HashSet<Autodesk.AdvanceSteel.CADAccess.FilerObject> allMembers = new HashSet<Autodesk.AdvanceSteel.CADAccess.FilerObject>();
            foreach (var memberInfo in membersToConnect)
            {
                var filerObject = SteelModelManager.Instance.GetASObject(doc, memberInfo);
                if (filerObject != null)
                {
                    allMembers.Add(filerObject);
                }
            }

            if (allMembers.Any())
            {
                // Modify it
                Point3d scaledMid = pickPoint.ToPoint().ScaleToMM();

                // The pick point is scaled to millimetres; the weld's axes are the fixed X and Y
                // axis vectors, not taken from the members.
                AdvSteel.Modelling.WeldPoint weldPoint = new AdvSteel.Modelling.WeldPoint(scaledMid, Vector3d.kXAxis, Vector3d.kYAxis);

                // Open the attached database
                ((AdvSteel.CADAccess.FilerObject)weldPoint).WriteToDb();

                ((AdvSteel.Modelling.WeldPattern)weldPoint).Connect(allMembers, AdvSteel.ConstructionTypes.AtomicElement.eAssemblyLocation.kShopSite);

                // The weld's GUID is stored on element, which the caller has resolved from a valid
                // id because welds are not among the id-less cut types.
                SteelElementProperties.AddToElement(element, ((FilerObject)weldPoint).GetUniqueId(), true);
            }
        }

        /// <summary>
        /// Adds a shortening with a fixed value of 50.0 to the end of the first picked beam nearest
        /// the pick point. Returns the feature, or null when there is no input, no attachment, or
        /// the first member does not open as a beam; other picked members are ignored.
        /// </summary>
        private FilerObject CreateShortening(Document doc, Element element, IList<SteelInputMemberInfo> entities, XYZ pickPoint)
        {
            FilerObject res = null;
            if (entities.Count > 0)
            {

                // Open the attached database
                var link = SteelModelManager.Instance.GetAttachments(doc);
                if (link != null)
                {
                    var item = SteelModelManager.Instance.GetASObject(doc, entities[0]);

                    if (item != null)
                    {
                        if (item.IsKindOf(FilerObject.eObjectType.kBeamObject))
                        {
                            var beam = item as Beam;

                            Beam.eEnd end = CalculateBeamEnd(beam, pickPoint);

                            AdvSteel.Modelling.BeamShortening beamCope = new AdvSteel.Modelling.BeamShortening(end, 50.0);
                            ((AdvSteel.ConstructionTypes.AtomicElement)beam).AddFeature(beamCope);

                            res = beamCope;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Adds a BeamNotchEx cope to the first picked beam, at the end nearest the pick point and
        /// on the side found by CalculateBeamSide, with fixed depth 100.0 and length 20.0. Returns
        /// null when there is no input, no attachment or no beam.
        /// </summary>
        private FilerObject CreateBeamCope(Document doc, Element element, IList<SteelInputMemberInfo> entities, XYZ pickPoint)
        {
            FilerObject res = null;
            if (entities.Count > 0)
            {

                // Open the attached database
                var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
                if (fabrDoc != null)
                {
                    var item = SteelModelManager.Instance.GetASObject(doc, entities[0]);

                    if (item != null)
                    {
                        if (item.IsKindOf(FilerObject.eObjectType.kBeamObject))
                        {
                            var beam = item as Beam;

                            Beam.eEnd end = CalculateBeamEnd(beam, pickPoint);

                            var side = CalculateBeamSide(beam, pickPoint);

                            double depth = 100.0;
                            double length = 20.0;
                            AdvSteel.Modelling.BeamNotchEx beamCope = new AdvSteel.Modelling.BeamNotchEx(end,
                                side, depth, length);

                            ((AdvSteel.ConstructionTypes.AtomicElement)beam).AddFeature(beamCope);

                            res = beamCope;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Rounds the vertex of the first picked plate nearest the pick point with a fixed radius
        /// of 15.0. The vertex index from GetEdgeAndVertex is narrowed to short for the fillet
        /// constructor. Returns null unless the first member opens as a plate.
        /// </summary>
        private FilerObject CreateCornerCut(Document doc, Element element, IList<SteelInputMemberInfo> entities, XYZ pickPoint)
        {
            FilerObject res = null;
            if (entities.Count > 0)
            {
                // Open the attached database
                var link = SteelModelManager.Instance.GetAttachments(doc);
                if (link != null)
                {
                    var item = SteelModelManager.Instance.GetASObject(doc, entities[0]);

                    if (item != null)
                    {
                        if (item.IsKindOf(FilerObject.eObjectType.kPlateObject))
                        {
                            var plate = item as Plate;

                            var scaledMid = pickPoint.ToPoint().ScaleToMM();
                            if (scaledMid != null)
                            {
                                int nEdgeIdx;
                                int nVertexIdx;
                                plate.GetEdgeAndVertex(scaledMid, out nEdgeIdx, out nVertexIdx);

                                // we need to set a radius and a depth - now use some default values
                                double radius = 15.0;
                                AdvSteel.Modelling.PlateFeatVertFillet cornerFillet = new AdvSteel.Modelling.PlateFeatVertFillet(0, (short)nVertexIdx, radius);
                                ((AdvSteel.ConstructionTypes.AtomicElement)plate).AddFeature(cornerFillet);

                                res = cornerFillet;
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Picks the beam end closer to the pick point, measured in millimetres, and gives ties to
        /// the start. Example: start at 0 and end at 6000 along the axis with a pick at 4000 gives
        /// distances 4000 and 2000, so kEnd.
        /// </summary>
        private AdvSteel.Modelling.Beam.eEnd CalculateBeamEnd(AdvSteel.Modelling.Beam asBeam, XYZ pickPoint)
        {
            AdvSteel.Modelling.Beam.eEnd end = AdvSteel.Modelling.Beam.eEnd.kStart;
            var scaledMid = pickPoint.ToPoint().ScaleToMM();

            var start = asBeam.GetPointAtStart();
            var endPoint = asBeam.GetPointAtEnd();

            if (scaledMid.DistanceTo(start) > scaledMid.DistanceTo(endPoint))
            {
                end = AdvSteel.Modelling.Beam.eEnd.kEnd;
            }

            return end;
        }

        /// <summary>
        /// Tags the beam at the origin tag with the scaled pick point and reads back whether that
        /// tag lies up or down; that side is returned for the cope. Setting the tag changes the
        /// beam's stored tag.
        /// </summary>
        private AdvSteel.Modelling.Beam.eSide CalculateBeamSide(AdvSteel.Modelling.Beam asBeam, XYZ pickPoint)
        {
            Point3d p3d;
            Vector3d v1, v2, v3;
            asBeam.PhysCSStart.GetCoordSystem(out p3d, out v1, out v2, out v3);


            // should be the actual pick point, but we have not enough data
            var scaledMid = pickPoint.ToPoint().ScaleToMM();
            asBeam.SetUpDownTag(scaledMid, AdvSteel.Modelling.Beam.eTag.kOrigin);
            var side = asBeam.GetTaggedUpDown(AdvSteel.Modelling.Beam.eTag.kOrigin);

            return side;
        }

        /// <summary>
        /// Creates or updates the Advance Steel plate behind a Revit plate element from a closed
        /// contour. A new plate is built on the plane of the contour's first vertex with the given
        /// normal. An existing plate is left alone when the contour is unchanged, otherwise moved
        /// onto the contour's plane and re-contoured, deleting features the new outline reports. A
        /// new plate gets the default material and is linked to the element; an existing one has
        /// its element flagged for graphics regeneration.
        /// </summary>
        private void ModifyOrCreatePlate(Document doc, Materials.DefaultsProvider provider, CurveArray curves, Element element, XYZ normal)
        {
            var newPolyline = curves.ToPolyline(true);

            // Find our plate in the original element
            var elementid = element.GetExtObjectId(doc);

            var asPlate = SteelModelManager.Instance.GetASObject(doc, elementid);
            // No Advance Steel plate behind the element means the plate is new and is created on a
            // plane through the first contour vertex.
            bool created = asPlate == null;

            if (created)
            {
                // Create new one
                Autodesk.AdvanceSteel.Geometry.Plane pln = new Autodesk.AdvanceSteel.Geometry.Plane(newPolyline.Vertices[0],
                    normal.ToVector());
                asPlate = new AdvSteel.Modelling.Plate(pln, pln.Origin);

                asPlate.WriteToDb();
            }
            else
            {
                // Modify it
                AdvSteel.Modelling.Plate plate = asPlate as AdvSteel.Modelling.Plate;

                Autodesk.AdvanceSteel.Geometry.Matrix3d matr = new Autodesk.AdvanceSteel.Geometry.Matrix3d();
                var curr = plate.GetOuterContour(matr, false, false, AdvSteel.Modeler.BodyContext.eBodyContext.kData);

                // Contours equal within 0.0001 leave the plate, its features and the element's
                // steel properties untouched.
                if (curr.IsEqualTo(newPolyline, new Tol(0.0001, 0.0001)))
                {
                    // same geometry - dont do anything
                    // But still the steel element properties is some times pointing to the old hash (and this is bad)
                    return;
                }

                // A contour off the plate's definition plane moves the plate along its normal by
                // the signed distance; for example, a distance of 5.0 shifts it 5.0 along
                // PlateNormal, so the contour set below is coplanar.
                double dtoPlane = plate.DefinitionPlane.GetSignedDistanceTo(newPolyline.Vertices[0]);
                if (!dtoPlane.ISEQUAL(0.0, 0.0001))
                {
                    Vector3d diffVector = plate.PlateNormal * dtoPlane;
                    plate.TransformBy(Matrix3d.GetTranslation(diffVector));
                }
            }

            if (asPlate != null)
            {
                AdvSteel.Modelling.Plate plate = asPlate as AdvSteel.Modelling.Plate;

                // SetOuterContour reports edge objects affected by the new outline; each one that
                // opens is deleted, and any reported edge, opened or not, triggers the warning
                // below.
                plate.SetOuterContour(newPolyline, out var edges, out var vertices);

                bool bNotchesDestroyed = false;
                foreach (var item in edges)
                {
                    // we should call del function on aslib objects
                    var asObj = AdvSteel.CADAccess.DatabaseManager.Open(item);
                    if (asObj != null)
                    {
                        asObj.DelFromDb();
                    }
                    bNotchesDestroyed = true;
                }

                if (bNotchesDestroyed)
                {
                    var warning = new FailureMessage(RvtExtWarnings.ModifiersOutsideWereDeletedWarning);
                    warning.SetFailingElement(element.Id);
                    doc.PostFailure(warning);
                }

                // A new plate takes the provider's default plate material only when the element is
                // a SteelProxyElement and the default id is valid; its GUID is then stored on the
                // element.
                if (created)
                {
                    // Add the Revit material into the plate
                    if (provider != null)
                    {
                        var proxy = element as SteelProxyElement;
                        if (proxy != null)
                        {
                            var materialId = provider.GetDefaultMaterialId((int)AdvSteel.CADAccess.FilerObject.eObjectType.kPlateObject, "Material");
                            if (materialId != ElementId.InvalidElementId)
                            {
                                var material = HelperMethods.GetMaterialForASElement(materialId, doc, true);

                                plate.Material = material;

                            }
                        }
                    }

                    SteelElementProperties.AddToElement(element, ((AdvSteel.CADAccess.FilerObject)plate).GetUniqueId(), true);
                }
                else
                {
                    // An existing plate is flagged twice, for original detection and for a deleted
                    // joint parent, so its graphics are fully recomputed.
                    var steelProp = SteelElementProperties.GetSteelElementProperties(element);
                    if (steelProp != null)
                    {
                        // because the modification of the contour of the plate using API destroys all modifiers outside the new contour, the graphics must be recalculated
                        // this is currently the behaviour of the UI on hole and notches walls.
                        steelProp.SetChanged(Autodesk.Revit.DB.Structure.SteelElementRegenChangeType.OriginalDetecting);
                        steelProp.SetChanged(Autodesk.Revit.DB.Structure.SteelElementRegenChangeType.ParentOfAJointWasDeleted);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a contour notch to the parent plate using the curves as the cut outline. The notch
        /// is added and returned in all cases that reach it; an InvalidContourCut_Error is posted
        /// when the outline neither crosses the plate boundary nor passes the disjoint-inside test.
        /// Returns null without an attachment, a parent, a plate or contour vertices.
        /// </summary>
        FilerObject CreatePlateContourNotch(Document doc, CurveArray curves, Element element, SteelInputMemberInfo parentInfo)
        {
            FilerObject res = null;
            bool bWarning = false;

            // Find our plate in the original element
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null && parentInfo != null)
            {
                var asPlate = SteelModelManager.Instance.GetASObject(doc, parentInfo);
                if (asPlate != null && asPlate.IsKindOf(FilerObject.eObjectType.kPlateObject))
                {
                    var plate = asPlate as AdvSteel.Modelling.Plate;
                    var contour = curves.ToPolyline(true);

                    if (contour.VertexCount > 0)
                    {
                        // We need to check if our input curve intersects either the plate contour or a recess boundary at the definition plane
                        Polyline3d boundary = null;
                        double offset = 1.0;
                        // The plate's base contour with an offset of 1.0 is projected along the
                        // cut's normal onto the cut's plane, so both outlines lie in one plane for
                        // the tests below.
                        plate.GetBaseContourPolygon(offset, out boundary);
                        boundary.Project(new Autodesk.AdvanceSteel.Geometry.Plane(contour.Vertices[0], contour.PolyNormal), contour.PolyNormal);

                        Point3d[] points;
                        boundary.IntersectWith(contour, out points);
                        // bWarning is true when the cut is usable, that is when the outlines
                        // intersect or IsDisjointInside holds; false leads to the error posted
                        // below.
                        bWarning = points.Length > 0 || boundary.IsDisjointInside(contour);

                        // The notch is oriented by the contour normal and a vector perpendicular
                        // to it.
                        AdvSteel.Modelling.PlateContourNotch newNotch = new AdvSteel.Modelling.PlateContourNotch(plate, 0, contour, contour.Normal, contour.Normal.GetPerpVector());

                        ((AdvSteel.ConstructionTypes.AtomicElement)plate).AddFeature(newNotch);

                        res = newNotch;

                        // The error goes to the host element when there is one, else to the
                        // parent's element; an invalid id posts nothing.
                        ElementId elementId = element != null ? element.Id : parentInfo.ElementId;

                        if (!bWarning && elementId != ElementId.InvalidElementId)
                        {
                            var warning = new FailureMessage(RvtExtWarnings.InvalidContourCut_Error);
                            warning.SetFailingElement(elementId);
                            doc.PostFailure(warning);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Adds a multi-contour notch to the parent beam at the end nearest the cut. The first
        /// contour vertex is projected onto the beam's system line and its distance to both ends
        /// compared, with ties going to the start. Example: a projection 500 from the start and
        /// 5500 from the end gives kStart. Returns null without an attachment, a parent or a beam.
        /// </summary>
        public static FilerObject CreateBeamMultiContourNotch(Document doc, CurveArray curves,
            SteelInputMemberInfo parentInfo)
        {
            FilerObject res = null;

            // Open the attached database
            var link = SteelModelManager.Instance.GetAttachments(doc);
            if (link != null && parentInfo != null)
            {
                var asBeam = SteelModelManager.Instance.GetASObject(doc, parentInfo);
                if (asBeam != null && asBeam.IsKindOf(FilerObject.eObjectType.kBeamObject))
                {
                    var beam = asBeam as AdvSteel.Modelling.Beam;
                    var contour = curves.ToPolyline(true);

                    // Only the first vertex decides the end; the rest of the contour does not
                    // affect it.
                    var closestPoint = beam.GetClosestPointToSystemline(contour.Vertices[0]);

                    var distA = closestPoint.DistanceTo(beam.GetPointAtStart());
                    var distB = closestPoint.DistanceTo(beam.GetPointAtEnd());

                    var beamEnd = distA > distB
                        ? AdvSteel.Modelling.Beam.eEnd.kEnd
                        : AdvSteel.Modelling.Beam.eEnd.kStart;
                    var beamNotch =
                        new AdvSteel.Modelling.BeamMultiContourNotch(beam, beamEnd, contour, contour.Normal,
                            contour.Normal.GetPerpVector());

                    ((AdvSteel.ConstructionTypes.AtomicElement)beam).AddFeature(beamNotch);

                    res = beamNotch;
                }
            }

            return res;
        }

        /// <summary>
        /// Builds a screw bolt pattern from a circle or a four-point outline, connects it to every
        /// resolvable parent and links it to element. Nothing is created for an empty parent list,
        /// no attachment, no resolvable parent, or an outline with another vertex count.
        /// </summary>
        private void CreateBoltPattern(Document doc, CurveArray curves, Element element, IList<SteelInputMemberInfo> parentIds, XYZ normal)
        {
            if (parentIds.Count == 0)
                return;

            // Open the attached database
            var link = SteelModelManager.Instance.GetAttachments(doc);
            if (link != null)
            {
                HashSet<AdvSteel.CADAccess.FilerObject> allMembers = new HashSet<AdvSteel.CADAccess.FilerObject>();
                foreach (var memberInfo in parentIds)
                {
                    var filerObject = SteelModelManager.Instance.GetASObject(doc, memberInfo);
                    if (filerObject != null)
                    {
                        allMembers.Add(filerObject);
                    }
                }

                if (allMembers.Any())
                {
                    // Modify it
                    Vector3d vNormal = normal.ToVector();

                    AdvSteel.Modelling.ScrewBoltPattern boltPattern = null;

                    var newPoly = curves.ToPolyline(true);
                    var vertices = newPoly.Vertices;

                    // A single vertex counts only when it is a circle centre. The pattern is then
                    // circular around it, with axes from a vector perpendicular to the normal, 3
                    // screws and the circle's radius.
                    if (vertices.Length == 1)
                    {
                        // only center was defined - for now we define the circular bolt pattern with default values - 3 screws, radius 10
                        if (newPoly.VertexInformation.Length == 1)
                        {
                            var vinfo = newPoly.VertexInformation[0];

                            // it was defined as a circle
                            if (vinfo.Type == AdvSteel.Geometry.VertexInfo.VertexInfoType.AsVertCircCenter)
                            {
                                var x = vNormal.GetPerpVector();
                                boltPattern = new AdvSteel.Modelling.CircleScrewBoltPattern(vinfo.Center,
                                    x, vNormal.CrossProduct(x));
                                var circleBoltPattern = boltPattern as AdvSteel.Modelling.CircleScrewBoltPattern;

                                circleBoltPattern.NumberOfScrews = 3;
                                circleBoltPattern.Radius = vinfo.Radius;
                            }
                        }

                    }
                    else if (vertices.Length == 4)
                    {
                        // an area was defined with the polyline - we will allow only 4 points to be defined - and we will generate a rectangular pattern of 2x2 screws
                        var v1 = vertices[0].Subtract(vertices[1]);  // l
                        var v2 = vertices[0].Subtract(vertices[3]);  // H

                        // Four vertices are read as a rectangle, and the longer of the edges from
                        // vertex 0 to vertices 1 and 3 becomes the X direction. Example: (0,0),
                        // (200,0), (200,100), (0,100) give lengths 200 and 100, so Dx 200, Dy 100
                        // and 2 by 2 screws spanning vertices 0 and 2. Equal lengths take the
                        // second branch.
                        if (v1.GetLength() > v2.GetLength())
                        {
                            boltPattern = new AdvSteel.Modelling.FinitRectScrewBoltPattern(vertices[0], vertices[2],
                                v1, vNormal.CrossProduct(v1));
                            var bp = boltPattern as AdvSteel.Modelling.FinitRectScrewBoltPattern;
                            bp.Dx = v1.GetLength();
                            bp.Dy = v2.GetLength();
                            bp.Nx = 2;
                            bp.Ny = 2;
                        }
                        else // v2.GetLength() > v1.GetLength())
                        {
                            boltPattern = new AdvSteel.Modelling.FinitRectScrewBoltPattern(vertices[0], vertices[2],
                                v2, vNormal.CrossProduct(v2));
                            var bp = boltPattern as AdvSteel.Modelling.FinitRectScrewBoltPattern;
                            bp.Dx = v2.GetLength();
                            bp.Dy = v1.GetLength();
                            bp.Nx = 2;
                            bp.Ny = 2;
                        }
                    }

                    // The pattern is written to the database before Connect joins it to all
                    // resolved members at the shop-site location.
                    if (boltPattern != null)
                    {
                        // Open the attached database
                        ((AdvSteel.CADAccess.FilerObject)boltPattern).WriteToDb();

                        ((AdvSteel.Modelling.BoltPattern)boltPattern).Connect(allMembers,
                            AdvSteel.ConstructionTypes.AtomicElement.eAssemblyLocation.kShopSite);

                        var revitLink = link.RevitLink;
                        foreach (var obj in allMembers)
                        {
                            ElementId cId = revitLink.GetRevitId(obj.Handle);

                            if (cId == ElementId.InvalidElementId)
                            {
                                // local elements case - try link to parent
                                var parent = Utils.SteelModelUtilities.GetIndependentDriver(obj);
                                if (parent != null)
                                {
                                    cId = revitLink.GetRevitId(parent.Handle);
                                }
                            }
                        }

                        // Fixed standard, grade, assembly and screw diameter are set after
                        // connecting.
                        boltPattern.Standard = "14399-4";
                        boltPattern.Grade = "10.9";
                        boltPattern.BoltAssembly = "Mu2S";
                        boltPattern.ScrewDiameter = 16.0;

                        // The pattern's GUID is stored on element, the host passed in for
                        // GEOM_PARAMETRIC.
                        SteelElementProperties.AddToElement(element, ((FilerObject)boltPattern).GetUniqueId(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a hole feature to the parent plate or beam, laid out by an arranger built from the
        /// contour. It returns the feature, or null when there is no attachment, no parent, an
        /// unsupported outline or a parent that is neither a plate nor a beam.
        /// </summary>
        FilerObject CreateHolePattern(Document doc, CurveArray curves, Element element, SteelInputMemberInfo parentInfo, XYZ normal)
        {
            FilerObject res = null;

            // Open the attached database
            var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (fabrDoc != null && parentInfo != null)
            {
                var obj = SteelModelManager.Instance.GetASObject(doc, parentInfo);
                if (obj != null)
                {
                    AdvSteel.Connection.ConnectionHoleFeature connFeature = null;

                    Matrix3d matCS;
                    // GetArranger turns the outline into a circular or 2 by 2 rectangular
                    // arrangement and fills matCS with its coordinate system; a null arranger ends
                    // the call with null.
                    var pArrangerOrig = GetArranger( curves.ToPolyline(true), out matCS, normal.ToVector());

                    if (pArrangerOrig != null)
                    {
                        double height = 0.0;
                        // Plates get holes through their thickness; beams get holes at the start
                        // end, with the depth set to the profile height.
                        if (obj is AdvSteel.Modelling.Plate)
                        {
                            AdvSteel.Modelling.Plate plate = obj as AdvSteel.Modelling.Plate;
                            connFeature = new AdvSteel.Modelling.ConnectionHolePlate(plate, matCS);
                            height = plate.Thickness;
                        }
                        else if (obj is AdvSteel.Modelling.Beam)
                        {
                            AdvSteel.Modelling.Beam beam = obj as AdvSteel.Modelling.Beam;
                            connFeature = new AdvSteel.Modelling.ConnectionHoleBeam(beam, matCS,
                                AdvSteel.Modelling.Beam.eEnd.kStart);

                            height = beam.GetProfType()
                                .GetGeometricalData(AdvSteel.Profiles.ProfileType.eCommonData.kHeight);
                        }

                        if (connFeature != null)
                        {
                            res = connFeature;

                            // The arranger, a Hole built with a fixed 24 and the depth are set
                            // before the feature is added to its parent, and updateYourself is
                            // called last, once the parent holds it.
                            connFeature.Arranger = pArrangerOrig;
                            connFeature.Hole = new AdvSteel.Contours.Hole(24);

                            connFeature.Depth = height;

                            ((AdvSteel.ConstructionTypes.AtomicElement)obj).AddFeature(connFeature);


                            // Connect the created bolts to the object they belong
                            
                            var link = fabrDoc.RevitLink;
                            ElementId cId = link.GetRevitId(obj.Handle);

                            if (cId == ElementId.InvalidElementId)
                            {
                                // local elements case - try link to parent
                                var parent = Utils.SteelModelUtilities.GetIndependentDriver(obj);
                                if (parent != null)
                                {
                                    cId = link.GetRevitId(parent.Handle);
                                }
                            }

                            connFeature.updateYourself();
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Builds an anchor pattern from a circle or a four-point outline, connects it to every
        /// resolvable parent and links it to element. It follows the same shape rules as
        /// CreateBoltPattern but with anchor-specific arranger types and defaults. Nothing is
        /// created for other shapes or when no parent resolves.
        /// </summary>
        void CreateAchorPattern(Document doc, CurveArray curves, Element element, IList<SteelInputMemberInfo> parentIds, XYZ normal)
        {
            if (parentIds.Count == 0)
                return;

            //Open the attached database
            var link = SteelModelManager.Instance.GetAttachments(doc);
            if (link != null)
            {
                HashSet<AdvSteel.CADAccess.FilerObject> allMembers = new HashSet<AdvSteel.CADAccess.FilerObject>();
                foreach (var memberInfo in parentIds)
                {
                    var filerObject = SteelModelManager.Instance.GetASObject(doc, memberInfo);
                    if (filerObject != null)
                    {
                        allMembers.Add(filerObject);
                    }
                }

                if (allMembers.Any())
                {
                    // Modify it
                    AdvSteel.Modelling.AnchorPattern boltPattern = null;

                    Vector3d vNormal = normal.ToVector();
                    var newPoly = curves.ToPolyline(true);
                    var vertices = newPoly.Vertices;

                    if (vertices.Length == 1)
                    {
                        // only center was defined - for now we define the circular bolt pattern with default values - 3 screws, radius 10
                        if (newPoly.VertexInformation.Length == 1)
                        {
                            var vinfo = newPoly.VertexInformation[0];

                            // it was defined as a circle
                            if (vinfo.Type == AdvSteel.Geometry.VertexInfo.VertexInfoType.AsVertCircCenter)
                            {
                                var x = vNormal.GetPerpVector();
                                boltPattern = new AdvSteel.Modelling.AnchorPattern(vinfo.Center,
                                    x, vNormal.CrossProduct(x));

                                // For a circle, the arranger type is switched to circle and the
                                // pattern gets the circle's radius and 3 screws.
                                boltPattern.ArrangerType = AdvSteel.Arrangement.Arranger.eArrangerType.kCircle;
                                boltPattern.Radius = vinfo.Radius;
                                boltPattern.SetNumberOfScrews(3);
                            }
                        }
                    }
                    else if (vertices.Length == 4)
                    {
                        // an area was defined with the polyline - we will allow only 4 points to be defined - and we will generate a rectangular pattern of 2x2 screws
                        var v1 = vertices[0].Subtract(vertices[1]);  // l
                        var v2 = vertices[0].Subtract(vertices[3]);  // H

                        // The longer of the two edges from vertex 0 sets the X direction and Dx,
                        // exactly as in CreateBoltPattern; ties take the second branch.
                        if (v1.GetLength() > v2.GetLength())
                        {
                            boltPattern = new AdvSteel.Modelling.AnchorPattern(vertices[0], vertices[2],
                                v1, vNormal.CrossProduct(v1));
                            boltPattern.Dx = v1.GetLength();
                            boltPattern.Dy = v2.GetLength();

                        }
                        else // v2.GetLength() > v1.GetLength())
                        {
                            boltPattern = new AdvSteel.Modelling.AnchorPattern(vertices[0], vertices[2],
                                v2, vNormal.CrossProduct(v2));
                            boltPattern.Dx = v2.GetLength();
                            boltPattern.Dy = v1.GetLength();
                        }

                        // Both rectangle cases use a bounded rectangular arranger with 2 by 2
                        // anchors.
                        boltPattern.ArrangerType = AdvSteel.Arrangement.Arranger.eArrangerType.kBoundedRectangular;
                        boltPattern.Nx = 2;
                        boltPattern.Ny = 2;
                    }

                    if (boltPattern != null)
                    {
                        // Open the attached database
                        ((AdvSteel.CADAccess.FilerObject)boltPattern).WriteToDb();

                        ((AdvSteel.Modelling.BoltPattern)boltPattern).Connect(allMembers,
                            AdvSteel.ConstructionTypes.AtomicElement.eAssemblyLocation.kShopSite);

                        var revitLink = link.RevitLink;
                        foreach (var obj in allMembers)
                        {
                            ElementId cId = revitLink.GetRevitId(obj.Handle);

                            if (cId == ElementId.InvalidElementId)
                            {
                                // local elements case - try link to parent
                                var parent = Utils.SteelModelUtilities.GetIndependentDriver(obj);
                                if (parent != null)
                                {
                                    cId = revitLink.GetRevitId(parent.Handle);
                                }
                            }
                        }

                        // Orientation, bounded side and fixed standard, grade, assembly, diameter
                        // and length are set after connecting.
                        boltPattern.OrientationType = AdvSteel.Modelling.AnchorPattern.eOrientationType.kPattern;
                        boltPattern.BoundedSide = AdvSteel.Modelling.AnchorPattern.eBoundedSide.kRight;
                        boltPattern.Standard = "US Normal Anchors";
                        boltPattern.Grade = "10.9";
                        boltPattern.Assembly = "MuS";
                        boltPattern.ScrewDiameter = 19.05;
                        boltPattern.ScrewLength = 203.2;

                        // The anchor pattern's GUID is stored on element.
                        SteelElementProperties.AddToElement(element, ((FilerObject)boltPattern).GetUniqueId(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Creates shear-stud connectors on the parent member from a circle or four-point outline
        /// and links them to element. The connector is written to the database before its arranger,
        /// coordinate system and connection are set. Nothing is created without a parent, an
        /// openable parent, or an arranger for the outline.
        /// </summary>
        void CreateShearStudPattern(Document doc, CurveArray curves, Element element, SteelInputMemberInfo parentInfo, XYZ normal)
        {
            if (parentInfo == null)
                return;

            var parent = SteelModelManager.Instance.GetASObject(doc, parentInfo);
            if (parent != null)
            {
                Matrix3d matCS = new Matrix3d();
                var pArrangerOrig = GetArranger(curves.ToPolyline(true), out matCS, normal.ToVector());

                if (pArrangerOrig != null)
                {
                    var connector = new AdvSteel.Modelling.Connector();
                    // Open the attached database
                    ((AdvSteel.CADAccess.FilerObject)connector).WriteToDb();

                    connector.Arranger = pArrangerOrig;
                    connector.SetCS(matCS);

                    // Connects the connector to the single parent using the same coordinate system
                    // just set on it.
                    connector.Connect(parent, matCS);

                    // Fixed material, standard, diameter and length are set once the connector is
                    // in place.
                    connector.Material = "Mild Steel";
                    connector.Standard = "Nelson S3L-Inch";
                    connector.Diameter = 19.05;
                    connector.Length = 101.6;

                    SteelElementProperties.AddToElement(element, ((FilerObject)connector).GetUniqueId(), true);
                }
            }
        }

        /// <summary>
        /// Turns an outline into an arranger and its coordinate system. A single circle-centre
        /// vertex gives a circular arrangement of 3; four vertices give a 2 by 2 bounded rectangle
        /// centred on the outline with X along the longer side. Any other outline, or a null one,
        /// returns null with matCS left as a new matrix.
        /// </summary>
        AdvSteel.Arrangement.Arranger GetArranger(AdvSteel.Geometry.Polyline3d polyline, out Matrix3d matCS, Vector3d zAxis)
        {
            matCS = new Matrix3d();
            AdvSteel.Arrangement.Arranger res = null;

            if (polyline == null)
                return res;

            var vertices = polyline.Vertices;

            if (vertices.Length == 1)
            {
                // only center was defined - for now we define the circular bolt pattern with default values - 3 screws, radius 10
                if (polyline.VertexInformation.Length == 1)
                {
                    var vinfo = polyline.VertexInformation[0];

                    // it was defined as a circle
                    if (vinfo.Type == AdvSteel.Geometry.VertexInfo.VertexInfoType.AsVertCircCenter)
                    {
                        var x = zAxis.GetPerpVector();
                        // For a circle the system is centred on the circle, X is perpendicular to
                        // zAxis and Y is zAxis crossed with X; the arranger uses the circle's
                        // radius, 3 elements and an identity 2D matrix.
                        matCS.SetCoordSystem(vinfo.Center, x, zAxis.CrossProduct(x), zAxis);

                        res = new AdvSteel.Arrangement.CircleArranger(new Matrix2d(), vinfo.Radius, 3);
                    }
                }
            }
            else if (vertices.Length == 4)
            {
                // an area was defined with the polyline - we will allow only 4 points to be defined - and we will generate a rectangular pattern of 2x2 screws
                var x = vertices[0].Subtract(vertices[1]);  // l
                var y = vertices[0].Subtract(vertices[3]);  // H
                var xpy = vertices[0].Subtract(vertices[2]);  // l + H


                // The centre is vertex 2 plus half of xpy, the midpoint of the diagonal when
                // Subtract yields vertices[0] minus its argument. Example: vertex 0 at (0,0,0) and
                // vertex 2 at (200,100,0) give xpy (-200,-100,0) and a centre of (100,50,0).
                var XpYHalf = new Point3d(vertices[2]);
                XpYHalf = XpYHalf.Add(xpy * 0.5);

                // The longer side becomes the arranger's first size and the X axis; for example,
                // 200 by 100 gives BoundedRectArranger(200, 100) with X along vertex 0 to vertex
                // 1. Ties use the else branch.
                if (x.GetLength() > y.GetLength())
                {
                    res = new AdvSteel.Arrangement.BoundedRectArranger(x.GetLength(), y.GetLength());
                    matCS.SetCoordSystem(XpYHalf, x.Normalize(),
                        zAxis.CrossProduct(x).Normalize(), zAxis);
                }
                else // y.GetLength() > x.GetLength())
                {
                    res = new AdvSteel.Arrangement.BoundedRectArranger(y.GetLength(), x.GetLength());
                    matCS.SetCoordSystem(XpYHalf, y.Normalize(),
                        zAxis.CrossProduct(y).Normalize(), zAxis);
                }

                // Both rectangle cases get 2 by 2 elements.
                res.Nx = 2;
                res.Ny = 2;
            }

            return res;
        }


        /// <summary>
        /// Flags each element queued by GetObject during document open with SchemaUpdate so its
        /// steel data is regenerated, then empties the queue. GUIDs without a Revit id or element
        /// are dropped along with the rest. Nothing happens without an attachment, a sync state or
        /// a link.
        /// </summary>
        internal static void RefreshElements(Document doc)
        {
            // refresh the elements from cache
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null && SteelModelSyncState.HasStateFor(doc))
            {
                SteelModelSyncState stateManager = SteelModelSyncState.Instance(doc);
                var link = att.RevitLink;
                if (link != null)
                {
                    foreach (var uniqueId in stateManager.GetElementIdsRequiringRefresh())
                    {
                        ElementId eId = link.GetRevitId(uniqueId);
                        if (ElementId.InvalidElementId != eId)
                        {
                            var element = doc.GetElement(eId);
                            if (element != null)
                            {
                                SteelElementProperties prop = SteelElementProperties.GetSteelElementProperties(element);
                                if (prop != null)
                                {
                                    prop.SetChanged(Autodesk.Revit.DB.Structure.SteelElementRegenChangeType.SchemaUpdate);
                                }
                            }
                        }
                    }
                    stateManager.ClearElementsRequiringRefresh();
                }
            }
        }

        /// <summary>
        /// True when the element's Advance Steel counterpart drives at least one
        /// UserAutoConstructionObject; the scan stops at the first one. Elements without an
        /// external handle, object id or active construction element give false.
        /// </summary>
        public bool IsInputElementForADetailedConnection(Document doc, ElementId id)
        {
            bool bDetectedADetailedConnection = false;
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                var link = att.RevitLink;
                if (link != null)
                {
                    using (FabricationReadOnlyTransaction fabricationTransaction = new FabricationReadOnlyTransaction(doc))
                    {
                        AdvSteel.CADLink.Database.ObjectId eId = null;

                        string extHandle = link.GetExtHandle(id);
                        if (!String.IsNullOrWhiteSpace(extHandle))
                        {
                            eId = att.Db.getObjectIdFromHandle(extHandle);
                        }

                        if (eId != null)
                        {
                            var element = AdvSteel.CADAccess.DatabaseManager.Open(eId) as AdvSteel.ConstructionTypes.ActiveConstructionElement;
                            if (element != null)
                            {
                                for (int i = 0; (i < element.NumberOfDrivenConObj) && (bDetectedADetailedConnection == false); ++i)
                                {
                                    var joint = element.GetDrivenConObj(i) as AdvSteel.ConstructionTypes.UserAutoConstructionObject;
                                    if (joint != null)
                                    {
                                        bDetectedADetailedConnection = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bDetectedADetailedConnection;
        }

        /// <summary>
        /// Create a custom connection
        /// </summary>
        /// <returns>true if the operation is successfull</returns>
        public bool CreateUserConnectionTemplate(Document doc, ElementId connectionId,
            IList<Autodesk.Revit.DB.Steel.SteelInputMemberInfo> drivenMembers,
            IList<Autodesk.Revit.DB.Steel.SteelInputMemberInfo> removedMembers,
            bool creationMode,
            out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash,
            out Guid templateUniqueId, 
            out IList<Autodesk.Revit.DB.Steel.SteelInputMemberInfo> rejectedDrivens)
        {
            // Everything, including the checks below, runs inside the gatekeeper scope, so
            // failures posted by the checks are handled when it closes.
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                // Every out parameter gets an empty value first, so each early return leaves them
                // all defined.
                templateData = IntPtr.Zero;
                nTemplateDataSize = 0;
                templateHash = Guid.Empty;
                templateUniqueId = Guid.Empty;
                rejectedDrivens = new List<Autodesk.Revit.DB.Steel.SteelInputMemberInfo>();

                if (doc == null || connectionId == ElementId.InvalidElementId)
                    return false;

                IList<ElementId> arrIdsNotUpgraded = FabricationDataHelper.AddFabricationData(doc, null, false, false);
                if (arrIdsNotUpgraded != null && arrIdsNotUpgraded.Count > 0)
                {
                    return false;
                }

                bool res = false;
                try
                {
                    var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);
                    if (fabrDoc != null)
                    {
                        var element = doc.GetElement(connectionId);
                        var connRvt = element as StructuralConnectionHandler;

                        SCAssert.Assert(connRvt != null, "Revit model extension error: The connection is not a valid StructuralConnectionHandler element !");
                        if (connRvt != null)
                        {
                            var connTypeRvt = doc.GetElement(element.GetTypeId()) as StructuralConnectionHandlerType;
                            if (connTypeRvt != null)
                            {
                                // As drivens we consider all new elements
                                List<Autodesk.Revit.DB.Steel.SteelInputMemberInfo> newDrivens = new List<Autodesk.Revit.DB.Steel.SteelInputMemberInfo>();
                                // newDrivens is a copy of drivenMembers, so the template code
                                // works on its own list.
                                newDrivens = drivenMembers.ToList();

                                var inputMemberInfos = Autodesk.Revit.DB.Steel.SteelConnectionUtil.GetInputMemberInfos(connRvt);
                                // All input elements must have Advance Steel fabrication data before save
                                // We have to upgrade existing input elements if not already done
                                if (!CustomConnectionUtils.CheckFabricationData(doc, newDrivens)) return false;
                                if (!CustomConnectionUtils.CheckFabricationData(doc, inputMemberInfos)) return false;

                                // Pending fabrication tasks block template creation: a
                                // SteelElementTaskNotFinished failure is posted and false
                                // returned.
                                if (fabrDoc.Tasks.Any())
                                {
                                    FailureMessage failure = new FailureMessage(BuiltInFailures.SteelElementFailures.SteelElementTaskNotFinished);
                                    doc.PostFailure(failure);
                                    return false;
                                }

                                // input members reference: SCHC is created in the block only or outside constructs used as parents?
                                if (!CustomConnectionUtils.CheckComponentsForExternalDependencies(doc, fabrDoc, connRvt, inputMemberInfos, newDrivens, removedMembers))
                                {
                                    FailureMessage failure = new FailureMessage(BuiltInFailures.StructuralCustomConnectionFailures.StructuralCustomConnectionComponentsRelationship);
                                    failure.SetFailingElement(connectionId);
                                    doc.PostFailure(failure);
                                    return false;
                                }

                                // General requirements are reviewed: All input elements must have are in Advance Steel
                                Guid oldTemplateGUID = Guid.Empty;
                                // The type's previous template GUID is read before the new
                                // template exists, so it can be cleaned up once the new one
                                // succeeds.
                                connTypeRvt.GetCustomConnectionTemplateUniqueId(out oldTemplateGUID);

                                using (FabricationOnlyTransaction fabricationTransaction = new FabricationOnlyTransaction(doc, false, true, true))
                                {
                                    CustomTemplateInfo templateInfo = null;

                                    // Get the user connection implementation
                                    res = CustomConnectionUtils.CreateASUserConnTemplateFromRvtSCH(doc, connRvt,
                                        newDrivens, removedMembers.ToList(), fabrDoc, creationMode, out templateInfo, out rejectedDrivens);

                                    if (templateInfo != null && templateInfo._binaryData != null)
                                    {
                                        // The binary template is turned into an unmanaged buffer
                                        // through MarshalBufferManager, the same manager
                                        // FreeBuffer releases through. Its size, hash and GUID go
                                        // out with it, and the GUID is recorded on the attachment.
                                        templateData = Utils.MarshalBufferManager.Bytes2Buffer(templateInfo._binaryData);
                                        nTemplateDataSize = templateInfo._binaryData.Length;
                                        templateHash = templateInfo._hash; // can be empty
                                        templateUniqueId = templateInfo._uid;

                                        // store on the list of custom connection templates from the document
                                        fabrDoc.CustomConnectionTemplateUids.Add(templateUniqueId);
                                    }
                                    else
                                    {
                                        // Without template data the call fails even if the
                                        // creation helper reported success; the transaction is
                                        // still committed.
                                        res = false;
                                    }
                                    fabricationTransaction.Commit();
                                }

                                // Old template data is removed only when the new template
                                // succeeded and an old GUID existed.
                                if (res && Guid.Empty != oldTemplateGUID)
                                {
                                    CustomConnectionUtils.cleanupDbAndFile(fabrDoc, oldTemplateGUID);
                                }
                                
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: CreateUserConnectionTemplate error \n:" + ex.Message);
                    return false;
                }
                return res;
            }
        }

        public void FreeBuffer(IntPtr buffer)
        {
            // Only non-zero pointers are released through MarshalBufferManager.
            if(buffer != IntPtr.Zero)
                   RvtDwgAddon.Utils.MarshalBufferManager.Free(buffer);
        }

        public void ExecuteDelayedTask(Document doc)
        {
            // Delegates to SteelModelManager.ExecuteDelayedTask with both flags set.
            SteelModelManager.Instance.ExecuteDelayedTask(doc, true, true);
        }


        /// <summary>
        /// Applies edits made in a joint dialog. With no connection being edited, the joint is
        /// found from strUid parsed as an integer Revit id; otherwise it is the main parent of the
        /// subelement being edited. The joint's current parameters are loaded into a MemoryFiler
        /// and strUpdateData is applied. Revit is then notified, and in a new transaction the
        /// connection is flagged for regeneration and the joint-dialog change registered or
        /// applied. Nothing happens when the id or GUID cannot be resolved or SetChanges returns
        /// false.
        /// </summary>
        public void ExecuteConnectionUpdate(Document doc, string strUid, string strUpdateData)
        {
            // First find the changed element
            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                Autodesk.Revit.DB.ElementId rvtId = Autodesk.Revit.DB.ElementId.InvalidElementId;
                var connXGuid = att.ConnectionBeingEditedNow;
                if (Guid.Empty == att.ConnectionBeingEditedNow)
                {
                    int nIntRvtId = -1;
                    // A non-numeric strUid leaves rvtId invalid and the call ends without effect;
                    // for example, "1234" becomes ElementId 1234.
                    if(int.TryParse(strUid, out nIntRvtId))
                    {
                        rvtId = new Autodesk.Revit.DB.ElementId(nIntRvtId);
                        if (Autodesk.Revit.DB.ElementId.InvalidElementId != rvtId)
                        {
                            var rvtElem = doc.GetElement(rvtId);
                            if (rvtElem != null)
                            {
                                connXGuid = att.RevitLink.GetExtUniqueId(rvtId);
                            }
                        }
                    }
                }
                else
                {
                    // we are dealing with a subelement
                    var mainParentXGuid = att.SubelementsInfo.GetMainElement(connXGuid);
                    rvtId = att.RevitLink.GetRevitId(mainParentXGuid);
                }

                if (rvtId != Autodesk.Revit.DB.ElementId.InvalidElementId
                    && connXGuid != Guid.Empty)
                {
                    // Fill in the Advance Steel internal datascheme
                    MemoryFiler mf = null;

                    using (var reader = new FabricationReadOnlyTransaction(doc))
                    {
                        var asObj = SteelModelManager.Instance.GetASObject(doc, connXGuid);
                        if (asObj != null)
                        {
                            // Only UserAutoConstructionObject joints supply parameters; any other
                            // object leaves mf null and ends the call.
                            var cs = asObj
                                as AdvSteel.ConstructionTypes.UserAutoConstructionObject;
                            if (cs != null)
                            {
                                mf = new MemoryFiler();

                                // The joint iFiler has all values from Advance Steel...
                                mf.UpdateFrom(cs.Save());
                            }
                        }
                    }

                    if (mf != null && mf.SetChanges(strUpdateData))
                    {
                        // save some informations for the changed objects so that we appear as hosts
                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ConnectionUpdateRequested(doc, rvtId.ToString(), mf.GetChanges());

                        ChangeInfo_BasicChange change =
                            new ChangeInfo_JointDialogChange(connXGuid,
                            mf);

                        // A message read with a fixed resource key is passed to StartAndCommit for
                        // the transaction.
                        var awaitTransMsg = AdvSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(120631);

                        // Update the model
                        // now recompute the connection - this will force AsDesk to automatically recompute the connection - writting 
                        Utils.SteelModelUtilities.StartAndCommit(doc, awaitTransMsg, () =>
                        {
                            var connRvt = doc.GetElement(rvtId);
                            if (connRvt != null)
                            {
                                // will force recalculation of connection graphics and recompute the connection in Revit
                                var elementProperties = SteelElementProperties.GetSteelElementProperties(connRvt);
                                if (elementProperties != null)
                                {
                                    elementProperties.SetChanged(Autodesk.Revit.DB.Structure
                                        .SteelElementRegenChangeType.OriginalDetecting);
                                    elementProperties.SetChanged(Autodesk.Revit.DB.Structure
                                        .SteelElementRegenChangeType.ParentOfAJointWasDeleted);
                                }

                                // Register incoming changes from Advance Steel
                                ChangesFromRvt.RegisterOrApplyJointDlgChange(doc, change);
                            }
                            else
                            {
                                SCAssert.Assert(false, "Revit model extension error: we should have a valid connection here");
                            }

                            return true;
                        }, null);
                    }
                }
            }

        }

        public bool IsAnyTaskInProgress(Document document)
        {
            // Delegates with false as the second flag.
            return Utils.SteelModelUtilities.IsAnyTaskInProgress(document, false);
        }

        public void OnCopyElements(Document sourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId)
        {
            // The copy/paste hooks forward unchanged to CopyPasteManagerEx, with cutId tying
            // together the copy, paste, dummy-parent and destruction calls of one operation.
            CopyPasteManagerEx.Instance.OnCopyElements(sourceDoc, arrIdsCopied, cutId);
        }

        public void InitializeTargetDoc(Document targetDoc, Guid cutId)
        {
            CopyPasteManagerEx.Instance.BeforePasteElements(targetDoc, cutId);
        }

        public void OnPasteElements(Document targetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap)
        {
            CopyPasteManagerEx.Instance.OnPasteElements(targetDoc, cutId, idsMap);
        }

        public void OnReplaceDummyParents(Document targetDoc, ElementId elemId, bool accepted, IDictionary<Guid, Guid> idsMap)
        {
            CopyPasteManagerEx.Instance.OnReplaceDummyParents(targetDoc, elemId, accepted, idsMap);
        }

        public void AfterReplaceDummyParents(Document targetDoc)
        {
            CopyPasteManagerEx.Instance.AfterReplaceDummyParents(targetDoc);
        }

        public void OnCutWillBeDestroyed(Guid cutId)
        {
            CopyPasteManagerEx.Instance.OnCutWillBeDestroyed(cutId);
        }

        public ElementId GetDefaultMaterialId(Document doc, GeomObjectType type)
        {
            // Only structural beams and plate bodies have a default material; other types, or a
            // missing attachment, give InvalidElementId.
            var defaultId = ElementId.InvalidElementId;

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                if (type == GeomObjectType.GEOM_STRUCTURAL_BEAM)
                {
                    defaultId = att.DefProvider.GetDefaultMaterialId((int)AdvSteel.CADAccess.FilerObject.eObjectType.kBeamObject, "Material");
                }
                else if (type == GeomObjectType.GEOM_BODY)
                {
                    defaultId = att.DefProvider.GetDefaultMaterialId((int)AdvSteel.CADAccess.FilerObject.eObjectType.kPlateObject, "Material");
                }
            }

            return defaultId;
        }

        public void OnUndo(Document document, Guid uid)
        {
            // Get the external resource id
            SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(document);
            if (fabrDoc != null)
            {
                fabrDoc.GetUndoInfo().PerformUndoRedoStepOnDwg(document, uid, false);
            }
        }

        public void OnRedo(Document document, Guid uid)
        {
            // Get the external resource id
            SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(document);
            if (fabrDoc == null)
                fabrDoc = SteelModelManager.Instance.GetUnlinkedAttachments(document);

            if (fabrDoc != null)
            {
                fabrDoc.GetUndoInfo().PerformUndoRedoStepOnDwg(document, uid, true);
            }
        }

        public bool CreateUndoItemForSteelElementsChanges(Document document, bool bCommitting, TransactionStatus status)
        {
            // At the end of a transaction, processes pending asynchronous steel changes. When the
            // undo info yields a warnings undo item id for this commit, it asks Revit for a steel
            // undo item and returns true. The assert checks that no external changes remain
            // pending.
            var bRes = false;
            // Get the external resource id
            SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(document);
            if (fabrDoc != null)
            {
                fabrDoc.GetUndoInfo().ProcessSteelElementsAsyncChangesOnEndOfTransaction(bCommitting, status);

                Guid uid = fabrDoc.GetUndoInfo().GetUndoItemIdForWarnings(bCommitting);
                if (uid != Guid.Empty)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().CreateSteelElementsUndoItem(document, uid);
                    bRes = true;
                }


                SCAssert.Assert(SteelDwgServices.Instance.Changes.AnyChanges(fabrDoc.ExtModelId) == false,
                    "Revit model extension error: We should not have changes here !");
            }
            return bRes;
        }

        public void GetSubelementInfo(Document document, Guid uid, out ElementId parendId, out int subelementKey)
        {
            // Outputs stay InvalidElementId and -1 for a null document, an empty GUID or a missing
            // attachment.
            parendId = ElementId.InvalidElementId;
            subelementKey = -1;

            if (document == null)
                return;
            if (uid == Guid.Empty)
                return;

            SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(document);
            if (fabrDoc != null)
            {
                parendId = Utils.SteelModelUtilities.GetParentForSubelement(document, uid);
                subelementKey = fabrDoc.SubelementsInfo.GetRvtSubelementId(uid);
            }
        }

        public void ClearUndoItemInfo(Document document, Guid undoItemId)
        {
            // Get the external resource id
            SteelAttDocument fabrDoc = SteelModelManager.Instance.GetAttachments(document);
            if (fabrDoc != null)
            {
                fabrDoc.GetUndoInfo().ClearUndoItemInfo(undoItemId);
            }
        }

        public void StartPasteEditMode(Document doc)
        {
            // All pending tasks are executed before paste editing starts.
            SteelModelManager.Instance.ExecuteAllTasks(doc, true);
        }

        public void StartDragging(Document Doc)
        {
            // Dragging only toggles the sync-state flag; no model work is done here.
            var stateManager = SteelModelSyncState.Instance(Doc);
            stateManager.DuringDragging = true;
        }

        public void EndDragging(Document Doc)
        {
            var stateManager = SteelModelSyncState.Instance(Doc);
            stateManager.DuringDragging = false;
        }

        public void RequestSteelModelUpdateOnUpgrader(Document doc, Guid upgraderGuid)
        {
            // Upgraders reported while a document or linked project is opening are recorded in the
            // sync state so the steel model can be updated afterwards; at other times the request
            // is ignored.
            if (doc == null)
            {
                return;
            }

            if (SteelModelSyncState.DuringOpen || SteelModelSyncState.DuringLinkProjectOpen)
            {
                // will have to update all the steel model after the open process
                var syncState = SteelModelSyncState.Instance(doc);
                if (syncState != null)
                {
                    syncState.AddDwgUpgrader(doc, upgraderGuid);
                }
            }
        }


        /// <summary>
        /// Reads the detailed parameter buffer stored on the handler's type and deserializes it
        /// into a filer. It returns null for null arguments, a missing attachment, a non-detailed
        /// type or an empty buffer. Deserialization starts at offset 0.
        /// </summary>
        public static AdvSteel.ConstructionTypes.IFiler GetIFilerFromSCHType(Document doc,
            StructuralConnectionHandler connRvt)
        {
            AdvSteel.ConstructionTypes.IFiler iFilerDetailed = null;
            if (doc == null || connRvt == null)
                return iFilerDetailed;

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
            {
                return iFilerDetailed;
            }

            var sch = doc.GetElement(connRvt.GetTypeId()) as StructuralConnectionHandlerType;
            if (sch != null && sch.IsDetailed())
            {
                IntPtr rvtIFiler = IntPtr.Zero;

                int nBufferSize = sch.GetDetailedParametersBufferSize();

                // this should only happen after loading and the id has been resolved.
                if (0 == nBufferSize)
                    return iFilerDetailed;

                using (Utils.MarshalBufferManager sp = new Utils.MarshalBufferManager(nBufferSize))
                {
                    sch.GetDetailedParameters(sp.Buffer, nBufferSize);

                    int pos = 0;

                    // deserialize with an additional last parameter - the idx of the parameter relative to class used for tranmitting string values
                    iFilerDetailed = Utils.SteelModelUtilities.DeserializeFiler(sp.GetBytes(), ref pos);
                }
            }

            return iFilerDetailed;
        }

        // Preview of connections
        public bool CreatePreviewDetailedConnection(Document document, Reference selection, out ISet<ElementId> tempElements)
        {
            // the filer instance of the connection is read
            // the connection plus driven elements are cloned in a new database
            // then the distant elements are created, with new random ids (not from asdk)
            // the list of new ids is returned to Revit
            // At the end of the client command the distant elements must be removed

            tempElements = new HashSet<ElementId>();
            // tempElements is assigned before any check, so it is never null, even when false is
            // returned.
            if (document == null)
                return false;

            // Get the external resource id
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(document);
            if (att == null)
                return false;

            RvtExtLink link = att.RevitLink;
            if (link == null)
                return false;

            AutoCAD.DatabaseServices.Database destDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            // No working database means nothing can be cloned, and the call fails.
            if ((AutoCAD.Runtime.DisposableWrapper)null == (AutoCAD.Runtime.DisposableWrapper)destDb)
                return false;

            List<AdvSteel.CADLink.Database.ObjectId> newConnectionAndDrivens = new List<AdvSteel.CADLink.Database.ObjectId>();
            AutoCAD.DatabaseServices.ObjectIdCollection objectsToClone = new AutoCAD.DatabaseServices.ObjectIdCollection();

            {
                // We need drivens somehow, and here we also need to synchronize
                {
                    // Pending tasks run first so the joint and its drivers are current before
                    // cloning.
                    SteelModelManager.Instance.ExecuteAllTasks(document, true);
                }

                using (FabricationTransaction fabricationTransaction = new FabricationTransaction(document, false, "get connection object", true))
                {
                    // The selected reference is resolved to the joint's GUID and then, through its
                    // external handle, to a UserAutoConstructionObject. Any other object clones
                    // nothing, but the transaction is still committed and true returned.
                    var connXGuid = Autodesk.Revit.DB.Steel.SteelElementProperties.GetFabricationUniqueID(document, selection);

                    var doLine1 = AdvSteel.CADAccess.FilerObject.GetFilerObjectByHandle(link.GetExtHandle(connXGuid)) as AdvSteel.ConstructionTypes.UserAutoConstructionObject;

                    if (doLine1 != null)
                    {
                        bool created = false;
                        var doLine = doLine1 as AdvSteel.ConstructionTypes.UserAutoConstructionObject;
                        var driversObjectId1 = doLine.Drivers;

                        foreach (var id in driversObjectId1)
                        {
                            var myObj1 = AdvSteel.CADAccess.FilerObject.GetFilerObject(id);
                            if (myObj1 != null)
                            {
                                // A user point among the drivers means the connection is not
                                // cloned but rebuilt from its parameters below; the user points
                                // themselves are not cloned.
                                if (myObj1.IsKindOf(AdvSteel.CADAccess.FilerObject.eObjectType.kUserPointObject))
                                {
                                    // If it is a driver, we need to make a copy to operate on it
                                    created = true;
                                }
                                else
                                {
                                    // Each non-point driver's handle is a hexadecimal string
                                    // parsed to a 64-bit value to address the same object in the
                                    // working database; for example, "1A" becomes 26.
                                    var myObjectId = AdvSteel.CADAccess.DatabaseManager.GetReprId(myObj1);
                                    // add object to clone
                                    var objId = new AutoCAD.DatabaseServices.ObjectId();
                                    Int64 valHandle = System.Convert.ToInt64(myObjectId.Handle, 16);
                                    AutoCAD.DatabaseServices.Handle handle = new AutoCAD.DatabaseServices.Handle(valHandle);

                                    objId = destDb.GetObjectId(false, handle, 0);
                                    objectsToClone.Add(objId);
                                }
                            }
                        }

                        if (!created)
                        {
                            var connectionId = AdvSteel.CADAccess.DatabaseManager.GetReprId(doLine);
                            // clone connection too
                            var objId = new AutoCAD.DatabaseServices.ObjectId();
                            Int64 valHandle = System.Convert.ToInt64(connectionId.Handle, 16);
                            AutoCAD.DatabaseServices.Handle handle = new AutoCAD.DatabaseServices.Handle(valHandle);

                            objId = destDb.GetObjectId(false, handle, 0);

                            objectsToClone.Add(objId);
                        }

                        // now actually clone the objects
                        AutoCAD.DatabaseServices.ObjectId blkModelSpace;
                        blkModelSpace = AutoCAD.DatabaseServices.SymbolUtilityServices.GetBlockModelSpaceId(destDb);
                        var idMapping = new AutoCAD.DatabaseServices.IdMapping();
                        // All collected objects are cloned into model space in one call, and
                        // idMapping pairs each source id with its clone.
                        destDb.DeepCloneObjects(objectsToClone, blkModelSpace, idMapping, false);

                        using (var fac = AdvSteel.DocumentManagement.DocumentManager.GetCurrentDocument())
                        {
                            using (var dbprj = fac.CurrentDatabase)
                            {
                                foreach (AutoCAD.DatabaseServices.ObjectId id in objectsToClone)
                                {
                                    AutoCAD.DatabaseServices.IdPair pair = idMapping[id];

                                    // The clone's pointer becomes an Advance Steel ObjectId, whose
                                    // handle is then resolved in the current document's database.
                                    AdvSteel.CADLink.Database.ObjectId clonedId = new AdvSteel.CADLink.Database.ObjectId((long)pair.Value.OldIdPtr);
                                    var xclonedId = dbprj.getFilerObjectIdFromHandle(clonedId.Handle);

                                    var partcreated = AdvSteel.CADAccess.DatabaseManager.Open(xclonedId) as AdvSteel.ConstructionTypes.ConstructionElement;
                                    // Each cloned construction element is moved along X by 10000 *
                                    // 304.8 = 3,048,000 model units, well away from the original
                                    // model.
                                    if (partcreated != null)
                                    {
                                        // Set it far away!
                                        partcreated.TransformBy(AdvSteel.Geometry.Matrix3d.GetTranslation(new Vector3d(10000 * 304.8, 0, 0)));
                                    }

                                    newConnectionAndDrivens.Add(xclonedId);
                                }
                            }

                            // With user-point drivers, a new joint is built with the original rule
                            // run name and parameters on the cloned drivers, all paired with the
                            // origin point, written to the database and added to the list.
                            if (created)
                            {
                                var iFiler = doLine.Save();
                                if (iFiler != null)
                                {
                                    List<Tuple<FilerObject, Point3d>> userToMembers = new List<Tuple<FilerObject, Point3d>>();

                                    foreach (var item in newConnectionAndDrivens)
                                    {
                                        var element = AdvSteel.CADAccess.FilerObject.GetFilerObject(item);
                                        userToMembers.Add(Tuple.Create(element, Point3d.kOrigin));
                                    }

                                    var theNewCon = new AdvSteel.ConstructionTypes.UserAutoConstructionObject(
                                        doLine.NewRuleTypeRunName, userToMembers, iFiler);

                                    if (theNewCon != null)
                                    {
                                        theNewCon.WriteToDb();
                                        newConnectionAndDrivens.Add(theNewCon.Id);
                                    }
                                }
                            }
                        }
                    }

                    fabricationTransaction.Commit();
                }

                // After commit, each new object's Revit id is looked up through the link and
                // returned as a temporary element.
                foreach (var item in newConnectionAndDrivens)
                {
                    tempElements.Add(link.GetRevitId(item.Handle));
                }
            }

            return true;
        }


        /// <summary>
        /// Reacts to a change of a connection's override parameters. Without overrides, a property
        /// change for CODE_CHECK_OVERRIDE with value 0 is queued; if accepted, it is stored as a UI
        /// value and pushed to SteelModelLibrary. With overrides, the type gets its parameter
        /// buffer written when it has none. Returns false for invalid input, a missing or failed
        /// connection, or an exception, and true otherwise.
        /// </summary>
        public bool ConnectionOverrideParametersChanged(Document doc, ElementId id)
        {
            using (var warn_gate = new RvtDwgAddon.RvtExtWarnings.LazyFailureGatekeeper(doc))
            {
                if (doc == null || id == ElementId.InvalidElementId)
                    return false;

                try
                {
                    //Open the attached database
                    var fabrDoc = SteelModelManager.Instance.GetAttachments(doc);

                    if (fabrDoc != null)
                    {
                        var connRvt = doc.GetElement(id) as StructuralConnectionHandler;

                        if (connRvt == null || connRvt.GetFailed())
                            return false;

                        if (connRvt.OverrideTypeParams == false)
                        {
                            // We only need notify the code check params are changed
                            var link = fabrDoc.RevitLink;
                            if (link != null)
                            {
                                // The GUID is obtained in two link steps, from the Revit id to the
                                // external handle and from the handle to the GUID.
                                var targetGuid = fabrDoc.RevitLink.GetExtUniqueId(link.GetExtHandle(id));
                                if (Guid.Empty != targetGuid)
                                {
                                    var intp = new Autodesk.Revit.DB.IntegerParameterValue(0);
                                    ChangeInfo_BasicChange unrealChanges =
                                        new ChangeInfo_PropertyChange(targetGuid, new ElementId(BuiltInParameter.CODE_CHECK_OVERRIDE),
                                        intp);

                                    // The UI value is stored and propagated only when
                                    // RegisterChange accepts the change.
                                    if (fabrDoc.RevitChanges.RegisterChange(unrealChanges))
                                    {
                                        fabrDoc.RevitChanges.StoreUiTrickParamValue(targetGuid, id, intp);

                                        SteelModelLibrary.Instance.UpdateUiTrickParamValues(doc, targetGuid, BuiltInParameter.CODE_CHECK_OVERRIDE, intp);
                                    }
                                }
                                else
                                {
                                    SCAssert.Assert(false, "Revit model extension error: asking to change as element that does not exist");
                                }
                            }
                        }
                        else
                        {
                            var proto = doc.GetElement(connRvt.GetTypeId()) as StructuralConnectionHandlerType;

                            if (proto != null)
                            {
                                var dataBufferSize = proto.GetDetailedParametersBufferSize();

                                // A type without stored parameters gets them written from the
                                // connection.
                                if (dataBufferSize <= 0)
                                {
                                    // No valid parameters on the type, create the parameters
                                    Utils.SteelModelUtilities.SaveParametersToType(doc, connRvt);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                    return false;
                }

                var elements2update = RvtExtWarnings.FlushWarnings(doc);
                if (elements2update.Count > 0)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elements2update, new HashSet<ElementId>());
                }
            }
            return true;
        }

        public int GetDetailedParametersBuffer(Document doc, ElementId tempConnectionId, out IntPtr detailedData)
        {
            // Serializes the parameters of the Advance Steel joint behind tempConnectionId into a
            // buffer from Marshal.AllocHGlobal and returns its size. A result of 0 with a zero
            // pointer means no attachment, link, joint or filer was found.
            detailedData = IntPtr.Zero;

            if (doc == null || tempConnectionId == ElementId.InvalidElementId)
                return 0;

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return 0;

            int dataBufferSize = 0;
            var link = att.RevitLink;

            if (link != null)
            {
                using (var transaction = new FabricationTransaction(doc, true, "get IFiler object"))
                {
                    var userJoint = AdvSteel.CADAccess.FilerObject.GetFilerObjectByHandle(link.GetExtHandle(tempConnectionId)) as AdvSteel.ConstructionTypes.UserAutoConstructionObject;

                    if (userJoint != null)
                    {
                        var iFiler = userJoint.Save();
                        if (iFiler != null)
                        {
                            var stream = new System.IO.MemoryStream(20);// will increase buffer automatically
                            Utils.SteelModelUtilities.SaveTo(iFiler, stream);
                            var arrBt = stream.GetBuffer();

                            if (arrBt != null && arrBt.Count() > 0)
                            {
                                dataBufferSize = arrBt.Length;
                                if (0 < dataBufferSize)
                                {
                                    detailedData = Marshal.AllocHGlobal(dataBufferSize);
                                    Marshal.Copy(arrBt, 0, detailedData, dataBufferSize);
                                }
                            }
                        }
                    }

                    transaction.Commit();
                }
            }

            return dataBufferSize;
        }


        public bool PropagateConnection(Document document, ElementId connectionId)
        {
            // The checks short-circuit, so PropagateJoint is called only for a real id, and its
            // non-zero result means success.
            return document != null && connectionId != null && connectionId != ElementId.InvalidElementId
                && StructuralConnectionsProvider.PropagateJoint(document, connectionId) != 0;
        }


        #region New incremental stuff

        public bool GetTaskData(Document doc, Guid taskId, out IntPtr taskData, out int nDataSize)
        {
            // Serializes a queued task for execution. A task whose predecessor has not executed is
            // refused with false and a journal note. A task without a predecessor is expected to
            // be the queue head. An unknown task id or a missing attachment returns true with no
            // data.
            bool bCanGetTask = true;
            taskData = IntPtr.Zero;
            nDataSize = 0;

            var att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {

                RvtDwgAddon.Tasks.IASTask task = att.Tasks.GetTaskById(taskId);
                if (task != null)
                {
                    RvtDwgAddon.Tasks.IASTask prevTask = att.Tasks.GetTaskBeforeId(taskId);
                    if (prevTask != null)
                    {
                        if (!prevTask.Executed)
                            bCanGetTask = false;
                    }
                    else if (att.Tasks.Peek() != task)
                    {
                        SCAssert.Assert(false, "Revit model extension error: error in tasks queue");
                    }

                    if (bCanGetTask)
                    {
                        // Timing is measured and journalled only when auditing is enabled.
                        System.Diagnostics.Stopwatch timer = null;
                        if (SteelDwgSettingsManager.Instance.EnableAudit)
                        {
                            timer = System.Diagnostics.Stopwatch.StartNew();
                        }
                        // BuildTaskData runs first; data is handed out only when it produced a
                        // closure, through a MarshalBufferManager buffer.
                        task.BuildTaskData();
                        if (task.Closure != null)
                        {
                            var bytes = task.BinaryData;
                            nDataSize = bytes.Length;
                            if (0 < nDataSize)
                            {
                                taskData = Utils.MarshalBufferManager.Bytes2Buffer(bytes);
                            }
                        }
                        if (SteelDwgSettingsManager.Instance.EnableAudit)
                        {
                            timer.Stop();
                            Utils.ApplicationUtilities.WriteJournalComment($"Cyborg: Closure calculation: {timer.ElapsedMilliseconds} milliseconds", true);
                        }
                    }
                    else
                    {
                        Utils.ApplicationUtilities.WriteJournalComment("Cyborg: Closure calculation denied due to previous task not applied", true);
                    }
                }
            }
            return bCanGetTask;
        }

        public void ExecuteTask(Document docSource, Guid taskId, IntPtr taskData, int nDataSize, out IntPtr taskResult, out int nTaskResultSize)
        {
            // Replays a serialized task on a worker document: a fresh fabrication model is
            // attached, the task's closure is applied, the task executes, and the resulting
            // external changes and warnings are serialized as taskResult. Cancellation is checked
            // before starting and after each stage; each check abandons the rest and journals the
            // stage reached. Outputs stay zero when nothing is produced.
            System.Diagnostics.Stopwatch stopwatch = null;
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                stopwatch = System.Diagnostics.Stopwatch.StartNew();
            }
            taskResult = IntPtr.Zero;
            nTaskResultSize = 0;

            if (!Autodesk.Revit.DB.WorkerProgressNotifier.IsCalculationCancelled())
            {
                if (0 < nDataSize)
                {
                    // SteelHeart beats while the task runs and is stopped after both catch blocks.
                    SteelHeart.Instance.StartBeating();
                    try
                    {
                        var attach = SteelModelManager.Instance.GetAttachments(docSource);

                        // The worker document must not have an attachment yet; a fresh one is
                        // attached with an empty argument and closed again at the end of this
                        // branch.
                        if (attach == null)
                        {
                            bool res = SteelModelManager.Instance.AttachExternalModel(docSource, "");
                            if (res)
                            {
                                try
                                {
                                    attach = SteelModelManager.Instance.GetAttachments(docSource);

                                    ChangesFromRvt task = new ChangesFromRvt(docSource);
                                    task.BinaryData = RvtDwgAddon.Utils.MarshalBufferManager.Buffer2Bytes(taskData, nDataSize);

                                    // The attachment's link is replaced with an RvtExtLink_Frozen
                                    // built from the association carried by the task.
                                    attach.RevitLink = new RvtDwgAddon.RvtExtLink_Frozen(docSource, task.RvtExtAssoc);

                                    //Task closure confirmation: the task closure is the same as the stored on the Revit side
                                    SCAssert.Assert(task.Closure != null, "SteelWorker: missing closure");
                                    attach.DefProvider.DefaultMaterial = task.DefaultSteelMaterial;
                                    attach.DefProvider.DefaultMaterialId = task.DefaultSteelMaterialId;
                                    // The closure is applied to the fresh model first, and the
                                    // change log is then cleared so only the task's own changes
                                    // are collected.
                                    using (SteelModelChangesIncrement appliedTaskIncrement =
                                        new SteelModelChangesIncrement(task.Closure))
                                    {
                                        appliedTaskIncrement.ApplyTo(attach);

                                        SteelDwgServices.Instance.Changes.ClearChanges(attach.ExtModelId);

                                        if (!Autodesk.Revit.DB.WorkerProgressNotifier.IsCalculationCancelled())
                                        {
                                            // A fresh warnings list collects warnings during the
                                            // run; it is copied into the outgoing increment and
                                            // reset to null afterwards.
                                            RvtExtWarnings.MemoryWarnings = new MemoryWarningsList();

                                            task.Execute(true);

                                            if (!Autodesk.Revit.DB.WorkerProgressNotifier.IsCalculationCancelled())
                                            {
                                                ChangesFromExt changesFromExt = SteelDwgServices.Instance.Changes;

                                                Transactions.RevitUpdater updater =
                                                    new Transactions.RevitUpdater(docSource);

                                                // Changed Revit elements are collected before the
                                                // increment is built, for the graphics cache rebuild
                                                // below.
                                                updater.CollectChangedElements();

                                                byte[] bytes = null;
                                                // The external changes are resolved against the
                                                // Revit document, cleared, and serialized together
                                                // with the warnings; without changes, no result
                                                // bytes are produced.
                                                var changes = changesFromExt.GetChanges(attach.ExtModelId);
                                                if (changes != null)
                                                {
                                                    System.Console.WriteLine(
                                                   $"\n steel task exec, with changes: {task.Id}, {task.Description}");
                                                    using (SteelModelChangesIncrement2 outIncrement =
                                                new SteelModelChangesIncrement2(changes))
                                                    {
                                                        outIncrement.ResolveChanges(attach.RvtDoc, false);

                                                        changesFromExt.ClearChanges(attach.ExtModelId);

                                                        // memory warnings test
                                                        MemoryWarningsList warnings = RvtExtWarnings.MemoryWarnings;
                                                        if (warnings != null)
                                                        {
                                                            outIncrement.Warnings = new MemoryWarningsList(warnings);
                                                        }
                                                        else
                                                            outIncrement.Warnings = null;

                                                        bytes = outIncrement.GetBinaryData();
                                                    }
                                                }
                                                else
                                                {
                                                    System.Console.WriteLine(
                                                        $"\n steel task exec, no changes: {task.Id}, {task.Description}");
                                                    SCAssert.Assert(false, "why don't we have any changes? we need to always call TaskComplete");
                                                }

                                                if (bytes != null)
                                                {
                                                    nTaskResultSize = bytes.Length;
                                                    if (0 < nTaskResultSize)
                                                    {
                                                        taskResult = RvtDwgAddon.Utils.MarshalBufferManager.Bytes2Buffer(bytes);
                                                    }
                                                }

                                                if (!Autodesk.Revit.DB.WorkerProgressNotifier.IsCalculationCancelled())
                                                {
                                                    ISet<ElementId> changedIds = updater.GetChangedRvtIds();
                                                    // When elements changed, the whole subelement cache
                                                    // is cleared, then rebuilt for the changed ids that
                                                    // map to a non-empty GUID.
                                                    if (changedIds != null && changedIds.Any())
                                                    {
                                                        // we need to clear all cached subelements - as the ids may be changed we need to clear the entire sub-elements dictionary.
                                                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance()
                                                            .ClearSubElementsCacheForExternalEntities(docSource,
                                                                new List<Guid>());

                                                        Dictionary<ElementId, Guid> elementsHaveChanged =
                                                            new Dictionary<ElementId, Guid>();

                                                        foreach (var id in changedIds)
                                                        {
                                                            var elementGuid = attach.RevitLink.GetExtUniqueId(id);
                                                            if (Guid.Empty != elementGuid)
                                                            {
                                                                elementsHaveChanged.Add(id, elementGuid);
                                                            }
                                                            else
                                                            {
                                                                SCAssert.Assert(false,
                                                                    "Revit Steel Worker: missing external corresponfing id");
                                                            }
                                                        }

                                                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance()
                                                            .RebuildSteelSubelementsGraphicsCache(docSource,
                                                                elementsHaveChanged);
                                                    }
                                                }
                                                else
                                                {
                                                    RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                                                        "Cyborg: Task cancelled - abandoning before graphics calculation", true);
                                                }
                                            }
                                            else
                                            {
                                                RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                                                    "Cyborg: Task cancelled - abandoning after changes executed", true);
                                            }

                                            RvtExtWarnings.MemoryWarnings = null;
                                        }
                                        else
                                        {
                                            RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                                                "Cyborg: Task cancelled - abandoning after work model setup", true);
                                        }
                                    }
                                }
                                catch (Autodesk.Revit.Exceptions.BackgroundTaskCancelledException)
                                {
                                    // The background compute thread was cancelled, it may be a normal way to terminate this thread.
                                    // may rethrow the exception to notify Revit that the cancellation was effective, but no issue has been detected with that.
                                    // but another issue might appear: if we damage the database backend now, it will crash Revit (protected access)
                                    // and we can get random message about de-serialization problems, or enable RemoveThreadSafeFlags, etc...
                                    RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                                        "Cyborg: Task cancelled by BackgroundTaskCancelledException", true);
                                }
                                catch (Exception)
                                {
                                    RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                                        "Cyborg: Task cancelled by generic exception", true);
                                }

                                // The attached model is closed after success, cancellation or
                                // error inside the attach branch.
                                SteelModelManager.Instance.CloseAttachedModel(docSource);
                            }

                            // A null attachment here means AttachExternalModel failed, since the
                            // branch above sets it on success.
                            if (attach == null)
                            {
                                SCAssert.Assert(false, "SteelWorker: failed to attach AS dwg");
                            }
                        }
                        else
                        {
                            SCAssert.Assert(false, "SteelWorker: should not have attachment here");
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.BackgroundTaskCancelledException)
                    {
                        // The background compute thread was cancelled, it may be a normal way to terminate this thread.
                        // may rethrow the exception to notify Revit that the cancellation was effective, but no issue has been detected with that.
                        // but another issue might appear: if we damage the database backend now, it will crash Revit (protected access)
                        // and we can get random message about de-serialization problems, or enable RemoveThreadSafeFlags, etc...
                        SteelModelManager.Instance.CloseAttachedModel(docSource);
                        RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                            "Cyborg: Task cancelled by BackgroundTaskCancelledException", true);
                    }
                    catch (Exception)
                    {
                        RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment(
                            "Cyborg: Task cancelled by generic exception", true);
                    }

                    SteelHeart.Instance.StopBeating();
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: Cannot execute task with missing information!");
                }
            }
            else
            {
                RvtDwgAddon.Utils.ApplicationUtilities.WriteJournalComment("Cyborg: Task cancelled - abandoning before start", true);
            }
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                stopwatch.Stop();
                Utils.ApplicationUtilities.WriteJournalComment($"Cyborg: Task execution: {stopwatch.ElapsedMilliseconds} milliseconds", true);
            }
        }

        public void TaskExecuted(Document doc, Guid taskId, int nDataSize, IntPtr taskData,
            ISet<ElementId> rvtIdsForWhichGraphicsIsAlreadyUpdated,
            IList<SteelElementGeometryHistoryData> geomData)
        {
            // Applies a task result to the document: the returned bytes, or an empty increment
            // when there are none, are applied with the task id and the graphics data Revit
            // already holds.
            SteelModelChangesIncrement2 increment = null;
            if (nDataSize > 0)
            {
                increment = new SteelModelChangesIncrement2(Utils.MarshalBufferManager.Buffer2Bytes(taskData, nDataSize));
            }
            else
                increment = new SteelModelChangesIncrement2();

            increment.Apply(doc, taskId, rvtIdsForWhichGraphicsIsAlreadyUpdated, geomData);
        }

        public bool IsElementCalculating(Document doc, ElementId id)
        {
            // Reported by the attachment; false without one.
            bool isCalculating = false;

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                isCalculating = att.IsElementCalculating(id);
            }

            return isCalculating;
        }

        public bool IsElementAboutToBeCalculated(Document document, ElementId elemId)
        {
            // Also true when the element has queued Revit changes that have not been calculated
            // yet.
            bool isCalculating = IsElementCalculating(document, elemId);
            if (!isCalculating)
            {
                SteelAttDocument att = SteelModelManager.Instance.GetAttachments(document);
                if (att != null)
                {
                    isCalculating = att.RevitChanges.ElementHasPendingChanges(elemId);
                }
            }

            return isCalculating;
        }

        public bool TaskExists(Document doc, Guid taskId)
        {
            // True when the attachment's task queue knows taskId; false for a null document, a
            // missing attachment or a missing queue.
            bool bTasksExists = false;
            if (doc != null)
            {
                var att = SteelModelManager.Instance.GetAttachments(doc);
                if (att != null && att.Tasks != null)
                {
                    RvtDwgAddon.Tasks.IASTask task = att.Tasks.GetTaskById(taskId);
                    bTasksExists = (task != null);
                }
            }
            return bTasksExists;
        }
        #endregion

    }
}
