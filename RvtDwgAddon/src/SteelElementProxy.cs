/*
 * Wraps one fabrication-engine object, named by an id that pairs its unique id with a model id,
 * and answers the design model's questions about it: its type, graphics, links to other elements,
 * sub-elements, driver, normal, contour and parameters. Every lookup of the fabrication object
 * runs inside a read-only fabrication transaction through the model manager, and most queries
 * return an empty result (null, false, Undefined, -1 or an empty list) when the id or the document
 * attachments are missing. Edits never change the fabrication object here: moves, element edits
 * and parameter values are registered as change records in the attachments' change list. A
 * parameter edit also leaves a pending UI value that GetParameterValue and IsParameterModifiable
 * read back until the change is applied. With audit enabled, the constructors check the calling
 * thread and several methods add their duration to the shared timers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using ASObjectsMgd = Autodesk.AdvanceSteel.CADLink;
using ASConstructionTypes = Autodesk.AdvanceSteel.ConstructionTypes;
using RvtDwgAddon.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Audit;
using System.Threading;
using RvtDwgAddon.FamilyProfile;
using RvtASGeomConversions;

namespace RvtDwgAddon
{
    partial class SteelElementProxy : ISteelElement
    {
        /// <summary>
        /// Design-model document whose attachments, transactions and failures every method reaches;
        /// it is set once by either constructor and passed to every model-manager call.
        /// </summary>
        Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// Pairs the fabrication object's unique id with its model id. It is set only in the
        /// constructors and can be null, either because the document had no attachments or because
        /// the caller passed null, so almost every method tests it before anything else.
        /// </summary>
        ExtObjectId _extId;

        public GeometryObject Geometry { get; set; }
      
        /// <summary>
        /// Builds a proxy from a bare unique id and pairs it with the current model id of the
        /// attachments; with no attachments the id stays null and every query below returns its
        /// empty result.
        /// </summary>
        public SteelElementProxy(Document doc, Guid uid)
        {
            _doc = doc;
            // The attachments supply the model id for this document; the same lookup is repeated
            // by most methods below instead of being kept in a field.
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null)
                _extId = new ExtObjectId() { ExtId = uid, ModelId = attachments.ExtModelId };
            // The fabrication objects may only be used on the main thread; with audit enabled, a
            // call from any other thread raises an assertion but the proxy is still built.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                // The current thread is compared with the main-thread id kept by the model
                // manager; the check runs only while audit is enabled, so with audit off a call
                // from another thread passes without notice here.
                if (Thread.CurrentThread.ManagedThreadId != SteelModelManager.MainThreadId)
                    SCAssert.Assert(false, "Revit model extension error: Using Steel objects on a thread other than main");
            }
        }

        /// <summary>
        /// Builds a proxy around an id that already names its model, so the attachments are not
        /// read here.
        /// </summary>
        internal SteelElementProxy(Document doc, ExtObjectId extId)
        {
            _doc = doc;
            // The id is stored as given, including null, in which case every query returns its
            // empty result; no attachment lookup is made here, so the model id in it is trusted as
            // passed.
            _extId = extId;
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                // Same main-thread check as the other constructor, again only while audit is
                // enabled.
                if (Thread.CurrentThread.ManagedThreadId != SteelModelManager.MainThreadId)
                    SCAssert.Assert(false, "Revit model extension error: Using Steel objects on a thread other than main");
            }
        }

        /// <summary>
        /// Valid only when the id is set, non-empty and the fabrication engine still finds the
        /// object.
        /// </summary>
        public bool IsValid()
        {
            // Stays false for a null id or an empty unique id, and in those cases no fabrication
            // transaction is opened at all.
            bool bValid = false;

            if (_extId != null && _extId.ExtId != Guid.Empty)
            {
                // Fabrication objects are read inside a read-only transaction; every lookup in
                // this class follows the same pattern.
                using (new FabricationReadOnlyTransaction(_doc) )
                {
                    // Only the presence of the object is tested; its type and state are not
                    // examined, so any object the engine still finds makes the proxy valid.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                    if (obj != null)
                        bValid = true;
                }
            }

            // Example: an id whose object was erased in the fabrication model gives a null lookup,
            // so false is returned even though the id itself is set.
            return bValid;
        }

        /// <summary>
        /// Returns Undefined for a null id, missing attachments or an exception, so callers must
        /// treat Undefined as a possible answer.
        /// </summary>
        public GeomObjectType GetObjectType()
        {
            // Undefined is the fallback for every early return and for an exception caught below.
            GeomObjectType objType = GeomObjectType.Undefined;

            if (null == _extId)
            {
                // While the document is closing, a null id is expected and is not reported.
                if (!SteelModelSyncState.DuringClose)
                    SCAssert.Assert(false, "Revit model extension error: asking for invalid object type");

                return objType;
            }

            // Missing attachments return Undefined quietly, unlike a missing id, which is reported
            // outside document closing.
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return objType;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // The lookup uses the whole id, unique id plus model id.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                    // The model manager maps the fabrication object to a design-model geometry
                    // type; its boolean result is not read here, so only the value left in objType
                    // counts.
                    SteelModelManager.GetAssociatedObjectType(obj, out objType);
                    if (SteelDwgSettingsManager.Instance.EnableAudit)
                    {
                        // Construction elements, fillet welds and weld preparations may legally
                        // have no associated type; with audit enabled, every other object must map
                        // to a defined type.
                        if (!(obj is Autodesk.AdvanceSteel.ConstructionTypes.ExternalConElement) &&
                            !(obj is Autodesk.AdvanceSteel.Modelling.PlateFeatWeldFillet) &&
                            !(obj is Autodesk.AdvanceSteel.Modelling.PlateFeatWeldPreparation))
                        {
                            // Example: a plate that maps to Undefined trips this assertion, while
                            // a fillet weld that maps to Undefined does not.
                            SCAssert.Assert(objType != GeomObjectType.Undefined, "Revit model extension error: incorrect object type returned");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the fabrication engine are reported through the assertion and
                    // the type falls back to Undefined.
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }

            // Reached both after a successful lookup and after a caught exception; in the latter
            // case objType still holds Undefined unless the mapping call had already set it.
            return objType;
        }

        /// <summary>
        /// Returns the transform the UI applied ahead of the fabrication engine, or null when none
        /// is pending or the id is not set.
        /// </summary>
        public Transform GetTrickTransform()
        {
            // Null is the starting answer for a null id and for missing attachments.
            Transform trickTransform = null;

            if (_extId != null)
            {
                // No fabrication transaction is opened here, because the pending transform is kept
                // in the attachments, keyed by the bare unique id.
                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                if (attachments != null)
                    attachments.HasUiTrickTransform(_extId.ExtId, out trickTransform);
            }

            // Only the out value is returned; the boolean result of the query above is not read.
            return trickTransform;
        }

        /// <summary>
        /// Fills segd with the main, nailing and full representations; returns true when at least
        /// one of them was produced.
        /// </summary>
        public bool GetGraphics(bool bShowDrivenFeatures, SteelElementGeometryData segd)
        {
            // Stays false for a null id, a null segd, missing attachments or a missing object.
            bool found = false;

            if (null == _extId)
            {
                // While the document is closing, a request for a missing object is expected and is
                // not reported.
                if (!SteelModelSyncState.DuringClose)
                    SCAssert.Assert(false, "Revit model extension error: asking graphics for missing object");
                
                return found;
            }

            // Null unless audit is enabled; the timing block at the end depends on that.
            Stopwatch watch = null;

            // The stopwatch exists only when audit is enabled; the timing block below reads the
            // same flag.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch = Stopwatch.StartNew();
            }

            // A null segd skips all work but still reaches the timing block and returns false.
            if (segd != null)
            {
                // Missing attachments also return false, without an assertion.
                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                if (attachments != null)
                {
                    // Set from the object's type below while the object is open.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType assocASType = 0;
                    using (new FabricationReadOnlyTransaction(_doc))
                    {
                        // Here the object is looked up by its bare unique id, while other methods
                        // pass the whole id with its model.
                        Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId.ExtId);
                        if (obj != null)
                        {
                            // The type code is read while the read-only transaction is still open.
                            assocASType = obj.Type();

                            // Graphics data saved earlier for the object is passed in so the
                            // generator can reuse it.
                            GraphicsGenerationDataHistory hist = AsyncRvtDataSerializer.LoadGraphicalData(obj);
                            // Three representations are produced together: main, nailing and all;
                            // any of them may come back null.
                            IList<GeometryObject> outMainRepr, outNailingRepr, outAllRepr;
                            Transform trickTransform;
                            // The final flag shows whether features driven by the object are
                            // drawn.
                            SteelGraphicsUtilities.GetGraphics(_doc, obj, out outMainRepr, out outNailingRepr, out outAllRepr, out trickTransform, hist, true, bShowDrivenFeatures);

                            // The graphics are handed to segd even when every representation is
                            // null.
                            segd.SetGraphics(outMainRepr, outNailingRepr, outAllRepr, trickTransform);

                            // Example: main representation null, nailing null, all-list non-null
                            // (even if empty) gives true, since only null counts as missing.
                            found = (outMainRepr != null || outNailingRepr != null || outAllRepr != null);
                        }
                        else
                            SCAssert.Assert(false, "Revit model extension error: asking graphics for missing object");
                    }

                    
                }
            }

            // This must read the same as when the stopwatch was created, because watch is non-null
            // only in that case.
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch.Stop();
                // The elapsed milliseconds are added under the "CalcGraphics" key of the shared
                // timers, once per call.
                Timers.Instance.AddTime("CalcGraphics", watch.ElapsedMilliseconds);
            }

            return found;
        }

        /// <summary>
        /// Returns the type id of the palette entry whose run name matches this connection, or an
        /// empty id when the object is not a user connection or no entry matches.
        /// </summary>
        public Guid GetConnectionTypeGuid()
        {
            // The empty id is returned for a null id, missing attachments, a missing link, any
            // object other than a user connection, and an unknown run name.
            Guid typeGuid = Guid.Empty;

            if (null == _extId)
                return typeGuid;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return typeGuid;

            // The link between design-model elements and fabrication objects; only its presence is
            // checked in this method.
            RvtExtLink rel = attachments.RevitLink;
            if (rel == null)
                return typeGuid;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // The whole id is used for the lookup; a null result fails the type test below
                    // and leaves the empty id.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                    // Only user auto connections carry a run name; every other object type keeps
                    // the empty id.
                    if (obj is Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject)
                    {
                        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject ac = obj as Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject;
                        string runName = ac.NewRuleTypeRunName;
                        // A connection with an empty run name has no palette entry and keeps the
                        // empty id.
                        if (!string.IsNullOrEmpty(runName))
                        {
                            // The palette lookup is by run name; the first matching entry's type
                            // id is used as the answer.
                            PaletteItem item = ConnectionTypesContainer.Instance.GetStructuralConnectionData(runName);
                            if (item != null)
                                typeGuid = item.TypeId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }

            return typeGuid;
        }

        

        #region Geometry changes

        /// <summary>
        /// Records a move of the element as a pending transform; the fabrication object itself is
        /// not changed here.
        /// </summary>
        public bool TransformBy(ElementId id, Transform transform)
        {

            // False covers a null id, disabled reactors, missing attachments and an empty unique
            // id.
            bool bSuccess = false;


            // Returns before the stopwatch is created, so no time is recorded for a null id.
            if (null == _extId)
                return bSuccess;

            // While design-model reactors are disabled the move is ignored and false is returned.
            if (SteelModelSyncState.Instance(_doc).DisableRvtReactors)
                return bSuccess;

            Stopwatch watch = null;

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch = Stopwatch.StartNew();
            }

          


            // With no attachments the move is dropped and false is returned, without an assertion.
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {

                // Only the bare unique id goes into the change; the model id is not needed for it.
                Guid uid = _extId.ExtId;
                if (Guid.Empty != uid)
                {
                    //Categorize and register change
                    if (!transform.IsIdentity)
                    {
                        ChangeInfo_BasicChange changeInfo;
                        // The change holds the unique id and the transform as given; the same
                        // transform object is passed, not a copy made here.
                        changeInfo = new ChangeInfo_Transform(uid, transform);
                        // The change list in the attachments collects the move for the fabrication
                        // engine to apply later; GetTrickTransform does not read from this list
                        // directly.
                        attachments.RevitChanges.RegisterChange(changeInfo);

                        

                    }
                    // Success only means the move was accepted for recording, not that the
                    // fabrication object moved.
                    bSuccess = true;
                }
                else
                {
                    // An empty unique id with attachments present is reported and returns false.
                    SCAssert.Assert(false, "Revit model extension error: asking to change as element that does not exist");
                }
            }

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch.Stop();
                // Elapsed time goes under the "RegisterChange-Transform" key; the id id parameter
                // itself plays no part in the result.
                Timers.Instance.AddTime("RegisterChange-Transform", watch.ElapsedMilliseconds);
            }

            return bSuccess;
        }

        /// <summary>
        /// Decides whether the design-model element may still drive its fabrication beam and, when
        /// it must be cut loose, deletes the fabrication object and strips the link properties from
        /// the element. bUpdateBeamMakesSense starts true and is cleared for concrete elements, for
        /// elements shaped by their connection type, and for non-concrete elements whose properties
        /// lack graphics. The id must name an element in the document, since rvtElem is used
        /// without a null check, and the caller must already hold the attachments' link in rel.
        /// </summary>
        void CheckAndDisconnectASElementIfNecessary(ElementId id, Guid asUid, RvtExtLink rel, out bool bUpdateBeamMakesSense)
        {
            // True is the answer when no rule below applies, including when there are no
            // attachments or no steel properties.
            bUpdateBeamMakesSense = true;


            // The element is read from the design model before any fabrication lookup, so its
            // concrete status and unfolded state reflect the edit being recorded.
            Element rvtElem = _doc.GetElement(id);
            // Concrete status is decided from the design-model element alone.
            bool bVaultConcrete = ElementSelection.IsConcreteObject(rvtElem);
            bool bUseConnTypeAsShape = false;

            // A non-concrete element that is not unfolded and has no dynamic profile definition
            // takes its shape from the connection type, so the fabrication engine must not drive
            // its beam geometry.
            if (!bVaultConcrete && !rvtElem.IsUnfolded() && null == FamilyProfile.UseDynamicProfiles.GetStructuralElementDefinitionData(_doc, id) )
                bUseConnTypeAsShape = true;
            
    
            // With no attachments nothing is disconnected, and the out flag keeps the true set
            // above.
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                using (new FabricationReadOnlyTransaction(_doc))
                {

                    // Elements without steel properties are never disconnected and keep
                    // bUpdateBeamMakesSense true.
                    SteelElementProperties prop = SteelElementProperties.GetSteelElementProperties(rvtElem);
                    if (prop != null)
                    {
                        // Set by either rule below; both may apply to the same element without
                        // conflict.
                        bool bDisconnect = false;

                        // A non-concrete element whose properties no longer hold fabrication
                        // graphics has lost its link and is disconnected.
                        if (!bVaultConcrete && !prop.HasGraphics)
                        {
                            // Example: a steel beam whose link properties lost their graphics gets
                            // false and is disconnected.
                            bUpdateBeamMakesSense = false;
                            bDisconnect = true;
                        }

                        // Concrete elements and elements shaped by their connection type never get
                        // beam updates; they are disconnected only while they still carry
                        // fabrication graphics.
                        if (bVaultConcrete || bUseConnTypeAsShape)
                        {
                            // Example: a concrete element with graphics gets false and is
                            // disconnected; without graphics it gets false and is left alone.
                            bUpdateBeamMakesSense = false;

                            if (prop.HasGraphics)
                                bDisconnect = true;
                        }

                        // Nothing in this block runs when neither rule asked for a disconnect.
                        if (bDisconnect)
                        {
                            // The existence check uses the id looked up from the link, while the
                            // deletion below uses asUid passed by the caller.
                            Guid uid = rel.GetExtUniqueId(id);
                            // When the fabrication object is already gone, the deletion and
                            // warnings are skipped and only the properties are removed below.
                            if (SteelModelManager.Instance.ObjectExists(_doc, uid))
                            {
                                // The cast yields null for objects that are not active
                                // construction elements, and the warning walk then returns at
                                // once.
                                Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ace = SteelModelManager.Instance.GetASObject(_doc, uid) as Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement;
                                // Warnings are posted before the deletion, while the driven
                                // connections can still be reached through this object.
                                PostWarningsForConnOnDisconnectedObject(ace, rel);
                                

                                // The deletion is applied to the dynamic updater and also
                                // registered as a change, so both sides drop the fabrication
                                // object.
                                SteelModelDynamicUpdater.ElementsDeleted(_doc, new Guid[] {asUid});
                                // A delete change holding only asUid; the set form allows several
                                // ids, but one is enough here.
                                ChangeInfo_BasicChange changeInfo = new ChangeInfo_BasicChange(SteelElementChangeType.kDelete, new HashSet<Guid>() { asUid });
                                // Registered in the same change list as moves and property edits,
                                // so the engine sees the delete in order with them.
                                attachments.RevitChanges.RegisterChange(changeInfo);
                            }

                            

                            // The properties are removed last so that the element no longer counts
                            // as linked; the null check avoids removing what is already gone.
                            if (SteelElementProperties.GetSteelElementProperties(rvtElem) != null)
                                SteelElementProperties.RemoveFromElement(rvtElem);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Walks every automatic connection driven by this element and flags its design-model
        /// element as failed with no input objects, then recurses into the elements each connection
        /// drives, so a whole chain of dependent connections is flagged.
        /// </summary>
        void PostWarningsForConnOnDisconnectedObject(ASConstructionTypes.ActiveConstructionElement ace, RvtExtLink rel)
        {
            // Either argument being null ends this call, which also ends each branch of the
            // recursion.
            if (null == ace || rel == null)
                return;

            // The count is read once; driven objects are indexed from 0 to count minus one.
            int numberOfDrivenConObj = ace.NumberOfDrivenConObj;
            for (int i = 0; i < numberOfDrivenConObj; i++)
            {
                // Each driven object is fetched by index from the element.
                ASConstructionTypes.PassiveConstructionObject pco = ace.GetDrivenConObj(i);
                // Null for driven objects that are not automatic connections.
                ASConstructionTypes.AutoConstructionObject aco = pco as ASConstructionTypes.AutoConstructionObject;

                // Driven objects that are not automatic connections are neither flagged nor
                // followed.
                if (aco != null)
                {
                   
                    // The unique id is read from the passive object; the same object as aco.
                    Guid asUid = pco.GetUniqueId();
                    // An empty unique id skips the warnings but the recursion below still runs.
                    if (Guid.Empty != asUid)
                    {
                        // Connections with no design-model element get no warning, since there is
                        // nothing to attach it to.
                        ElementId revitId = rel.GetRevitId(asUid);
                        // InvalidElementId is the link's answer for an unknown unique id.
                        if (ElementId.InvalidElementId != revitId)
                        {
                            // Two warnings are posted against the connection's element: one that
                            // it failed and one that it has no input objects.
                            RvtExtWarnings.PostWarning(_doc, revitId, RvtExtWarnings.ConnectionFailedWarning);
                            RvtExtWarnings.PostWarning(_doc, revitId, RvtExtWarnings.InvalidNoInputObjects);
                        }
                    }



                    // The recursion ends when the driven elements are not active construction
                    // elements, since the cast yields null and the call returns at once; a cycle
                    // in the driven graph would keep recursing.
                    IEnumerable<ASObjectsMgd.Database.ObjectId> drivens = aco.Drivens;
                    // Each driven object of the connection is opened and, when it is an active
                    // construction element, walked in turn.
                    foreach (ASObjectsMgd.Database.ObjectId objId in drivens)
                    {
                        // The static filer-object lookup is used here instead of the model
                        // manager.
                        ASConstructionTypes.ActiveConstructionElement acef = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject(objId) as ASConstructionTypes.ActiveConstructionElement;
                        // Recursion carries the same link so warnings in deeper levels map to
                        // elements in the same document.
                        PostWarningsForConnOnDisconnectedObject(acef, rel);
                    }
                }
            }
        }

        /// <summary>
        /// Records an edit made to a design-model element, disconnecting the fabrication object
        /// first when the element can no longer be driven by it.
        /// </summary>
        public void UpdateFrom(ElementId id)
        {
            // Null unless audit is enabled; the timing block at the end reads the same flag.
            Stopwatch watch = null;

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch = Stopwatch.StartNew();
            }

            // While design-model reactors are disabled, edits from the design model are not
            // recorded at all.
            if (!SteelModelSyncState.Instance(_doc).DisableRvtReactors)
            {
                // A null id skips all work but the timing block still runs.
                if (_extId != null)
                {
                    // Changes that came from the fabrication engine are skipped here, so an edit
                    // pushed from that side is not echoed straight back to it as a design-model
                    // change.
                    if (!SteelModelSyncState.Instance(_doc).ChangesFromAS.Contains(_extId.ExtId))
                    {
                        // Missing attachments skip the edit quietly.
                        SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                        if (attachments != null)
                        {
                            // The link is fetched once here and passed to the disconnect check.
                            RvtExtLink rel = attachments.RevitLink;
                            // The bare unique id is used both for the change and for the
                            // disconnect check.
                            Guid uid = _extId.ExtId;
                            if (Guid.Empty != uid)
                            {
                                // An id that no longer resolves to an element records nothing and
                                // posts no failures.
                                Element rvtElem = _doc.GetElement(id);
                                if (rvtElem != null)
                                {
                                    // The element's current data is read from the design model,
                                    // not from the fabrication object.
                                    ObjectData odNew = rvtElem.GetObjectData(_doc);
                                    if (odNew == null)
                                    {
                                        // An element without object data is checked and recorded
                                        // as an empty ObjectData rather than skipped.
                                        odNew = new ObjectData();
                                    }


                                    // Starts false; the disconnect check always overwrites it
                                    // through its out parameter.
                                    bool bUpdateElementBeam = false;
                                    // This must run before the change is registered: it may delete
                                    // the fabrication object and clear bUpdateElementBeam, in
                                    // which case no object change is recorded for it.
                                    CheckAndDisconnectASElementIfNecessary(id, uid, rel, out bUpdateElementBeam);


                                    //Verify profile information
                                    List<FailureDefinitionId> failureIds;
                                    // Failures found in the profile data are posted to the design
                                    // model even when the data is still accepted, and an invalid
                                    // profile blocks the change from being recorded.
                                    bool bValidData = odNew.IsDataValid(out failureIds);
                                    
                                    //Register change
                                    if (bUpdateElementBeam && bValidData)
                                    {
                                        // Built only when the beam may still be updated and the
                                        // data is valid.
                                        ChangeInfo_BasicChange changeInfo;
                                        // Example: a beam whose profile data is valid and which
                                        // was not disconnected gets an object change carrying the
                                        // new data.
                                        changeInfo = new ChangeInfo_ObjectChange(uid, odNew);
                                        // Registered in the same change list as moves and
                                        // parameter edits.
                                        attachments.RevitChanges.RegisterChange(changeInfo);
                                    }

                                    // Each failure is posted against the edited element so the
                                    // user sees which element holds the invalid data.
                                    if (failureIds != null && failureIds.Any())
                                    {
                                        // Failures are posted even when the change was recorded or
                                        // when the element was disconnected.
                                        foreach (FailureDefinitionId id2 in failureIds)
                                        {
                                            // One failure message per definition id, in the order
                                            // they were returned.
                                            var fm = new FailureMessage(id2);
                                            // The edited element id, not the fabrication id, is
                                            // marked as failing.
                                            fm.SetFailingElement(id);
                                            // Posted to the design-model document during the
                                            // current transaction.
                                            _doc.PostFailure(fm);
                                        }
                                    
                                    }

                                }
                            }
                            else
                            {
                                // An empty unique id with attachments present is reported and
                                // nothing is recorded.
                                SCAssert.Assert(false, "Revit model extension error: asking to change as element that does not exist");
                            }

                        }
                    }
                }

            }

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch.Stop();
                Timers.Instance.AddTime("RegisterChange-beams", watch.ElapsedMilliseconds);
            }
        }



        #endregion
        #region Deletion
        /// <summary>
        /// The only child returned is the element of the independent driver; the list is empty when
        /// there is none or it has no design-model element.
        /// </summary>
        public void GetDeletionChildrenIds(out IList<ElementId> idsToDelete)
        {
            // The list is created first so callers always get a list, even on early return or
            // after an exception.
            idsToDelete = new List<ElementId>();
            if (null == _extId)
                return;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // The whole id is used for the lookup; a missing object leaves the list empty.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                    if (obj != null)
                    {
                        // The model utilities find the object's independent driver; null leaves
                        // the list empty.
                        FilerObject driver = SteelModelUtilities.GetIndependentDriver(obj);
                        if (driver != null)
                        {
                            // The link is queried by the driver's handle, not by its unique id.
                            ElementId id = attachments.RevitLink.GetRevitId(driver.Handle);
                            if (ElementId.InvalidElementId != id)
                            {
                                // At most one id is added in any case.
                                idsToDelete.Add(id);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }
        }

        #endregion
        #region hard dependencies from geometry

        /// <summary>
        /// Lists the members this element is connected to. A connected sub-element is given as its
        /// parent element plus its own id; a top-level member is given as its own element with an
        /// empty id.
        /// </summary>
        public void GetConnectedElements(out IList<SteelInputMemberInfo> connectedElement)
        {
            // The list is created first so callers always get one, even on early return.
            connectedElement = new List<SteelInputMemberInfo>();

            if (null == _extId)
                return;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                // No try block guards this method, so errors from the engine propagate to the
                // caller after the transaction is disposed.
                Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);

                // User-defined points have no connected members.
                if (obj is Autodesk.AdvanceSteel.Modelling.UserDefinedPoint)
                    return;
               
                // A null object also fails this cast and triggers the assertion below.
                Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement atomicElement = obj as Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement;
                if (null == atomicElement)
                {
                    SCAssert.Assert(false, "Can't open AtomicElement");
                    return;
                }

                // Filled by the call below with the ids of connected objects.
                IEnumerable<ASObjectsMgd.Database.ObjectId> connectedObjectIds;
                // The second argument is passed as zero.
                atomicElement.GetConnectedElements(out connectedObjectIds, 0);

                // The link is only asserted here, not checked, so a missing link fails on first
                // use in the loop.
                SteelAttDocument att = SteelModelManager.Instance.GetAttachments(_doc);
                // Attachments are fetched inside the transaction and used for every connected
                // object.
                SCAssert.Assert(att != null, "Null attachment");
                // The link maps unique ids to design-model element ids for top-level members.
                RvtExtLink rel = att.RevitLink;
                // Asserted here for audit reporting.
                SCAssert.Assert(rel != null, "Null Revit link");

                // Connected objects are added in the order the engine returns them; duplicates are
                // not filtered.
                foreach (ASObjectsMgd.Database.ObjectId elementId in connectedObjectIds)
                {
                    // Each connected id is opened through the model manager by its object id.
                    FilerObject filerObj = SteelModelManager.Instance.GetASObject(_doc, elementId);
                    // This unique id serves both for the parent lookup and for the link lookup
                    // below.
                    Guid extId = filerObj.GetUniqueId();

                    // A sub-element resolves to the element that holds it.
                    ElementId parId = SteelModelUtilities.GetParentForSubelement(_doc, extId);
                    // No parent means the connected object is a top-level member: its own element
                    // id is used and the sub-element id is cleared.
                    if (parId == ElementId.InvalidElementId)
                    {
                        // The member's own element id is taken from the link.
                        parId = rel.GetRevitId(extId);
                        // Cleared so the entry names the member itself rather than a sub-element
                        // of it.
                        extId = Guid.Empty;
                    }

                    // Example: a plate that is a sub-element of a connection gives (connection
                    // element, plate id); a top-level beam gives (beam element, empty id).
                    SteelInputMemberInfo item = new SteelInputMemberInfo(parId, extId);
                    connectedElement.Add(item);
                }
            }


        }
        #endregion
        #region hard dependencies for connections

        /// <summary>
        /// Returns the unique ids of the input objects of a user connection; the list is empty for
        /// any other object.
        /// </summary>
        public IList<Guid> GetConnectionInputIds()
        {
            // Returned empty for a null id, missing attachments, a non-connection object or an
            // exception.
            IList<Guid> outList = new List<Guid>();

            if (null == _extId)
                return outList;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return outList;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // The whole id is used; a null result fails the type test and leaves the list
                    // empty.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                    // Only user auto connections are asked for input objects.
                    if (obj is Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject)
                    {
                        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject ac = obj as Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject;
                        // Ids are added in the order the connection lists its inputs; an exception
                        // part way leaves the ids added so far.
                        foreach (FilerObject fo in ac.InputObjects)
                        {
                            // Each input object's unique id is read while the transaction is open.
                            outList.Add(fo.GetUniqueId());
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }

            return outList;
        }

        #endregion
        #region subelements

        /// <summary>
        /// Returns -1 when the id is not set or there are no attachments.
        /// </summary>
        public int GetSubelementKey()
        {
            // -1 is the answer for a null id or missing attachments.
            int subKey = -1;
            if (null == _extId)
                return subKey;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                // The sub-element table lives in the attachments; no fabrication lookup or
                // transaction is needed.
                SubelementsInfo subel = attachments.SubelementsInfo;
                // The key is whatever the table stores for the bare unique id.
                subKey = subel.GetRvtSubelementId(_extId.ExtId);
            }

            return subKey;
        }

        /// <summary>
        /// The three lists run in parallel: entry i of each describes the same sub-element.
        /// </summary>
        public void GetSubelementsIds(out IList<Guid> subelements, out IList<int> subelementsKeys, out IList<Guid> directParents)
        {
            // All three lists are created first, so callers get empty lists on early return.
            subelements = new List<Guid>();
            subelementsKeys = new List<int>();
            directParents = new List<Guid>();

            if (null == _extId)
                return;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                // The table returns a dictionary keyed by unique id; only its values are read.
                IDictionary<Guid, SubelementsInfo.SubelementInfo> subEls = attachments.SubelementsInfo.GetSubelementsIds(_doc, _extId.ExtId);
                // The order of the three lists follows the dictionary's enumeration order, the
                // same for all three since they are filled in one pass.
                foreach (SubelementsInfo.SubelementInfo s in subEls.Values)
                {
                    // Entry i of the first list is the sub-element's unique id.
                    subelements.Add(s.subId);
                    // Entry i of the second list is its design-model sub-element key.
                    subelementsKeys.Add(s.rvtSubId);
                    // Entry i of the third list is its direct parent's unique id.
                    directParents.Add(s.directParentId);
                }
            }
        }
        #endregion
        #region simple hard dependencies for comps & connections

        /// <summary>
        /// Returns the design-model elements driven by a user-defined connection instance; drivens
        /// with an empty handle or with no design-model element are left out.
        /// </summary>
        public IList<ElementId> GetSimpleComponentIds()
        {
            // Returned empty for a null id, missing attachments, any object that is not a
            // user-defined connection instance, or an exception.
            IList<ElementId> outList = new List<ElementId>();

            if (null == _extId)
                return outList;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);

            if (attachments != null)
            {
                // Fetched before the transaction; used for each driven handle below.
                RvtExtLink rel = attachments.RevitLink;
                using (new FabricationReadOnlyTransaction(_doc))
                {
                    try
                    {
                        // The whole id is used for the lookup.
                        Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                        // Null for any other object, which leaves the list empty.
                        Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnectionInstance udc = obj as Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnectionInstance;
                        if (udc != null)
                        {
                            // The driven objects of the connection instance, each given by object
                            // id.
                            IEnumerable<ASObjectsMgd.Database.ObjectId> subelementIds = udc.Drivens;
                            if (subelementIds != null)
                            {
                                foreach (ASObjectsMgd.Database.ObjectId subId in subelementIds)
                                {
                                    // The handle string is how the link identifies objects in this
                                    // method.
                                    string subHandle = subId.Handle;
                                    // Example: a driven with handle "" is skipped; one with a
                                    // handle unknown to the link gives InvalidElementId and is
                                    // skipped too.
                                    if ("" != subHandle)
                                    {
                                        // Handles map to design-model element ids through the
                                        // link.
                                        ElementId subElementId = rel.GetRevitId(subId.Handle);
                                        if (ElementId.InvalidElementId != subElementId)
                                        {
                                            // Elements are added in driven order; duplicates are
                                            // not filtered.
                                            outList.Add(subElementId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                    }
                }
            }

            return outList;
        }
        #endregion
        #region driver object

        /// <summary>
        /// Finds the element of the object that owns the connection driving this element;
        /// InvalidElementId when there is no driving connection or its owner has no handle.
        /// </summary>
        public ElementId GetDriverId()
        {
            // InvalidElementId is the answer for every path that does not find a driver.
            ElementId driverId = ElementId.InvalidElementId;

            if (null == _extId)
                return driverId;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);

            if (attachments != null)
            {
                RvtExtLink rel = attachments.RevitLink;
                using (new FabricationReadOnlyTransaction(_doc))
                {
                    try
                    {
                        // The whole id is used for the lookup.
                        Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                        // Only construction elements can have a driving connection; anything else
                        // returns InvalidElementId.
                        Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement ce = obj as Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement;
                        if (ce != null)
                        {
                            // The passive object that drives this element, or null for a free
                            // element.
                            Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject pco = ce.DrivingPassiveConstructionObject;
                            if (pco != null)
                            {
                                // The driving connection is mapped to its representation and then
                                // to the object that owns it; the owner's handle is what the link
                                // knows.
                                ASObjectsMgd.Database.ObjectId reprId = Autodesk.AdvanceSteel.CADAccess.DatabaseManager.GetReprId(pco);
                                // Representation object id of the driving connection.
                                ASObjectsMgd.Database.ObjectId parentId = Autodesk.AdvanceSteel.CADAccess.DatabaseManager.GetFilerObjectId(reprId);
                                // The object that owns that representation; its handle is what the
                                // link knows.
                                string handStr = parentId.Handle;
                                // An owner with an empty handle yields InvalidElementId.
                                if ("" != handStr)
                                {
                                    // Whatever the link returns for the handle is the result,
                                    // including InvalidElementId for an unknown handle.
                                    driverId = rel.GetRevitId(parentId.Handle);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                    }
                }
            }

            return driverId;

        }

        #endregion
        #region parameters

        /// <summary>
        /// Checks run in order: no id, a pending hole-type edit, dynamic-profile rules, the
        /// per-parameter checks, then the fastener and leader-line sub-element rules. An exception
        /// leaves the current answer, which starts as true.
        /// </summary>
        public bool IsParameterModifiable(ElementId paramId)
        {
            // A null id is the only case that returns false before any other check.
            if (null == _extId)
                return false;

            // Starts true, so missing attachments, a missing object, a non-active object, or an
            // exception before the checks all leave the parameter editable.
            bool bModifiable = true;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                // The bare unique id keys the pending UI values.
                Guid extId = _extId.ExtId;

                // Receives the pending hole-type value; only its presence matters here.
                ParameterValue uiTTValue = null;
                // A pending hole-type edit makes every other parameter read-only until the change
                // is applied; the hole type itself stays editable so the user can revise it again.
                if (paramId != new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE) &&
                    attachments.HasUiTrickParamValue(extId, new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE), out uiTTValue))
                    return false;

                using (new FabricationReadOnlyTransaction(_doc))
                {
                    try
                    {
                        // The whole id is used for the lookup.
                        Autodesk.AdvanceSteel.CADAccess.FilerObject fo = SteelModelManager.Instance.GetASObject(_doc, _extId);
                        // A missing object skips every check below, leaving the current answer.
                        if (fo != null)
                        {
                            // Only active construction elements go through the per-parameter
                            // checks; other objects still reach the leader-line rule below.
                            if (fo is Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement)
                            {
                                // Cast once and passed to each check helper below.
                                Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ac = fo as Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement;

                                //if the object has a dynamic profile, then some params will not be modifiable
                                if (ac.IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kDynamicProfileItem) &&
                                    paramId != new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM) &&
                                    ac.HasDrivingPassiveConstructionObject &&
                                    ac.DrivingPassiveConstructionObject is Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject)
                                {
                                    // Example: a dynamic profile driven by a user connection has
                                    // every parameter locked except material, and none of the
                                    // per-parameter checks runs.
                                    bModifiable = false;
                                }
                                else
                                {
                                    //Regular modifiable check
                                    bModifiable = IsArrangerParameterModifiable(paramId, ac) && IsWeldParameterModifiable(paramId, ac) &&
                                        IsContourParameterModifiable(paramId, ac) && CheckAttributeStatus(paramId, ac);
                                }

                                // Holes shown as sub-elements do not let the fastener
                                // classification be edited.
                                if (paramId == (new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_CLASSIFICATION_NAME)))
                                {
                                    // The reference tells whether the object is shown as a
                                    // sub-element of another element.
                                    Reference reference = SteelElementProperties.GetReference(_doc, _extId.ExtId);
                                    // A null reference or any other reference type leaves the
                                    // classification to the earlier result.
                                    if (reference != null && reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_SUBELEMENT)
                                    {
                                        // Only the two hole feature kinds are locked this way.
                                        if (ac.IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kPlateFeatHoleDiam) ||
                                            ac.IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kPlateFeatHole))
                                        {
                                            // Returns from inside the transaction; the using block
                                            // still disposes it.
                                            return false;
                                        }
                                    }
                                }
                            }

                            //Constraint for leader line
                            if (GetObjectType() == GeomObjectType.LeaderLine)
                            {
                                // GetObjectType runs its own read-only transaction, nested inside
                                // this one.
                                Reference reference = SteelElementProperties.GetReference(_doc, _extId.ExtId);
                                // The leader line type is locked only for leader lines shown as
                                // sub-elements.
                                if (reference != null && reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_SUBELEMENT)
                                {
                                    // Other leader line parameters keep the earlier answer.
                                    if (paramId == (new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_LEADER_LINE_TYPE)))
                                        return false;
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception leaves bModifiable at the value it had reached.
                        SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                    }
                }
            }

            // Example: a free bolt pattern asked about spacing X with a rectangular arranger and
            // an editable attribute gets true.
            return bModifiable;
        }

        /// <summary>
        /// Weld sizes are editable only once a weld type is set; the lower-weld values also depend
        /// on the upper weld type when the library says the lower weld can change.
        /// </summary>
        bool IsWeldParameterModifiable(ElementId paramId, Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ace)
        {
            // Null when the object is not a weld pattern.
            Autodesk.AdvanceSteel.Modelling.WeldPattern weldPattern = ace as Autodesk.AdvanceSteel.Modelling.WeldPattern;
            // Non-weld objects are not restricted here.
            if (null == weldPattern)
                return true;

            // Starts true; parameters with no case below stay editable as far as this check goes.
            bool bMod = true;
            // The parameter id is switched on as an integer so it can match the extension's own
            // parameter enum.
            int iParamId = paramId.IntegerValue;
            switch (iParamId)
            {
                // The weld type itself is always editable here; CheckAttributeStatus may still
                // lock it.
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE:
                    bMod = true;
                    break;
                // Size values of the main weld need a weld type other than none.
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PITCH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_GAP:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LH_SPACING:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_SQUARE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WALL_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_RADIUS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_WALL_THICKNESS:
                    {
                        // When the weld type cannot be read as an integer, the parameter stays
                        // editable.
                        ParameterValue val = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE));
                        // Reads through GetParameterValue, so a pending UI value for the weld type
                        // is honoured.
                        if (val is IntegerParameterValue)
                        {
                            // The integer is cast to the engine's weld type enum.
                            Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType wType = (Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType)((val as IntegerParameterValue).Value);
                            // Example: weld type kNone locks the width; any other weld type leaves
                            // it editable.
                            bMod = wType != Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType.kNone;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_ANGLE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_HEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_AXIS_OFFSET:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_DEPTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_ANGLE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_FLAT:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_GAP:
                    {
                        // Both the main and upper weld types are read through GetParameterValue,
                        // so pending UI values count.
                        ParameterValue typeVal = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE));
                        ParameterValue upType = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE));
                        // If either type cannot be read as an integer, the parameter stays
                        // editable.
                        if (typeVal is IntegerParameterValue && upType is IntegerParameterValue)
                        {
                            // Main weld type as the engine enum.
                            Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType wType = (Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType)((typeVal as IntegerParameterValue).Value);
                            // Upper weld type as the engine enum.
                            Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType wTypeUp = (Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType)((upType as IntegerParameterValue).Value);
                            // When the lower weld cannot change, the weld type itself must be set;
                            // when it can, the upper weld type must be set instead. Example: type
                            // set, lower weld not changeable → editable; lower changeable but
                            // upper type none → locked.
                            bMod = (SteelModelLibrary.Instance.IsLowerWeldingChangeable(wType) == false && wType != Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType.kNone) ||
                                (SteelModelLibrary.Instance.IsLowerWeldingChangeable(wType) == true && wTypeUp != Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType.kNone);
                        }
                        // Leaves the braces after the value is decided.
                        break;
                    }
                // The upper weld type depends only on the main weld type.
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE:
                    {
                        // Read through GetParameterValue, so a pending main-type edit is honoured.
                        ParameterValue typeVal = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE));
                        // An unreadable main type leaves the upper type editable.
                        if (typeVal is IntegerParameterValue)
                        {
                            // Main weld type as the engine enum.
                            Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType wType = (Autodesk.AdvanceSteel.Modelling.WeldPattern.eWeldType)((typeVal as IntegerParameterValue).Value);
                            // The upper weld type is editable exactly when the library says the
                            // lower weld is changeable.
                            bMod = SteelModelLibrary.Instance.IsLowerWeldingChangeable(wType);
                        }
                        // Leaves the braces after the value is decided.
                        break;
                    }
                // Every other weld parameter keeps true here.
                default:
                    break;
            }

            return bMod;
        }

        /// <summary>
        /// Spacing is editable only on rectangular arrangements; lengths also need both sides
        /// bounded. Objects without an arranger are left editable.
        /// </summary>
        bool IsArrangerParameterModifiable(ElementId paramId, Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ace)
        {
            // Starts true; parameters with no case below are not restricted by the arranger.
            bool bMod = true;
            int iParamId = paramId.IntegerValue;
            // Only spacing and length parameters are examined here.
            switch (iParamId)
            {
                // Spacing in both directions follows the same rule.
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_X:
                    {

                        // Middle-line bolt patterns never expose spacing as editable.
                        if (ace is Autodesk.AdvanceSteel.Modelling.InfinitMidScrewBoltPattern)
                        {
                            bMod = false;
                            break;
                        }

                        // kInvalid until an arranger is found below.
                        Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType arrType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kInvalid;
                        // Set when the object has no arranger, which leaves spacing editable.
                        bool bGetOut = false;

                        // Hole features, connectors and anchor patterns are checked in this order.
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            // Hole features expose their arranger object.
                            arrType = chf.Arranger.Type;
                        }
                        else if (ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        {
                            // Connectors expose their arranger object.
                            Autodesk.AdvanceSteel.Modelling.Connector conn = ace as Autodesk.AdvanceSteel.Modelling.Connector;
                            // The arranger type decides editability.
                            arrType = conn.Arranger.Type;
                        }
                        else if (ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern)
                        {
                            // Anchor patterns expose the arranger type directly rather than
                            // through an arranger object.
                            Autodesk.AdvanceSteel.Modelling.AnchorPattern anchor = ace as Autodesk.AdvanceSteel.Modelling.AnchorPattern;
                            // Read as a property of the anchor pattern.
                            arrType = anchor.ArrangerType;
                        }
                        else
                            bGetOut = true;

                        
                        // Only a rectangular arrangement, or an object with no arranger, keeps
                        // spacing editable.
                        if (bGetOut || arrType == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType)
                            break;

                        // Example: a hole feature with a circular arranger has spacing locked.
                        bMod = false;

                    }

                    // Ends the spacing case.
                    break;
                // Length in both directions follows the same rule.
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_X:
                    // Infinite bolt patterns have no fixed length to edit.
                    if (((ace is Autodesk.AdvanceSteel.Modelling.InfinitMidScrewBoltPattern) || (ace is Autodesk.AdvanceSteel.Modelling.InfinitRectScrewBoltPattern)))
                    {
                        // Both infinite kinds of bolt pattern are locked before any arranger is
                        // read.
                        bMod = false;
                    }
                    else
                    {
                        // kInvalid until an arranger is found below.
                        Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType arrType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kInvalid;
                        // kNoBounded until read from the arranger below.
                        Autodesk.AdvanceSteel.Arrangement.Arranger.eBoundedSide bndSide = Autodesk.AdvanceSteel.Arrangement.Arranger.eBoundedSide.kNoBounded;
                        // Set when the object has no arranger, which leaves length editable.
                        bool bGetOut = false;

                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            // Hole features give both the arranger type and its bounded side.
                            arrType = chf.Arranger.Type;
                            // Bounded side of the hole feature's arranger.
                            bndSide = chf.Arranger.BoundedSide;
                        }
                        else if (ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        {
                            Autodesk.AdvanceSteel.Modelling.Connector conn = ace as Autodesk.AdvanceSteel.Modelling.Connector;
                            // Connectors give both the arranger type and its bounded side.
                            arrType = conn.Arranger.Type;
                            // Bounded side of the connector's arranger.
                            bndSide = conn.Arranger.BoundedSide;
                        }
                        else if (ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern)
                        {
                            Autodesk.AdvanceSteel.Modelling.AnchorPattern anchor = ace as Autodesk.AdvanceSteel.Modelling.AnchorPattern;
                            // Anchor pattern arranger type read directly.
                            arrType = anchor.ArrangerType;
                            // The anchor's bounded side is cast to the arranger enum, so the
                            // comparison below depends on the numeric values of the two lining up.
                            bndSide = (Autodesk.AdvanceSteel.Arrangement.Arranger.eBoundedSide)anchor.BoundedSide;
                        }
                        else
                            bGetOut = true;


                        // Objects without an arranger keep the length editable.
                        if (!bGetOut)
                        {
                            // Example: rectangular with bounded sides is editable; rectangular
                            // with any other bounded side is locked; a circular arranger is
                            // locked.
                            if (arrType != Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType)
                                bMod = false;
                            else if (bndSide != Autodesk.AdvanceSteel.Arrangement.Arranger.eBoundedSide.kBoundedSides)
                                bMod = false;
                        }
                    }
                    // Ends the length case.
                    break;
                default:
                    break;
            }

            return bMod;
        }

        /// <summary>
        /// Contour z-limits are editable only on the side the clip mode uses, and center-line
        /// length only when the width is non-zero.
        /// </summary>
        bool IsContourParameterModifiable(ElementId paramId, Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ace)
        {
            // Starts true; parameters with no case below are not restricted here.
            bool bMod = true;
            // Read through GetParameterValue, so a pending clip-mode edit is honoured.
            ParameterValue val = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZCLIP));
            // Without a readable clip mode nothing is restricted; this also lets the width check
            // below be skipped.
            if (!(val is IntegerParameterValue))
                return bMod; 
               
            // The clip mode as the engine enum.
            Autodesk.AdvanceSteel.ConstructionHelper.eZClip zClip = (Autodesk.AdvanceSteel.ConstructionHelper.eZClip)((val as IntegerParameterValue).Value);
            // The parameter id is switched on as an integer.
            int iParamId = paramId.IntegerValue;
            switch (iParamId)
            {
                
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZSTART:
                    // Example: clip mode kZStart makes the start editable and, below, the end
                    // locked; kZStartZEnd makes both editable.
                    bMod = (zClip == Autodesk.AdvanceSteel.ConstructionHelper.eZClip.kZStart || zClip == Autodesk.AdvanceSteel.ConstructionHelper.eZClip.kZStartZEnd);
                    break;

                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZEND:
                    // The end limit is editable for kZEnd or kZStartZEnd.
                    bMod = (zClip == Autodesk.AdvanceSteel.ConstructionHelper.eZClip.kZEnd || zClip == Autodesk.AdvanceSteel.ConstructionHelper.eZClip.kZStartZEnd);
                    break;
                // Center-line length depends on the center-line width.
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH:
                    {
                        // Read through GetParameterValue, so a pending width edit is honoured.
                        ParameterValue wVal = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH)); 
                        // A width that is not a double leaves the length editable.
                        if (wVal is DoubleParameterValue)
                        {
                            double w = (wVal as DoubleParameterValue).Value;
                            // A width within 0.0001 of zero counts as zero and locks the length,
                            // e.g. width 0.00005 locks it, width 0.001 leaves it editable.
                            bMod = !HelperMethods.ISEQUAL(w, 0.0, 0.0001);
                        }
                    }
                    break;
                default:
                    break;
            }

            return bMod;
        }

        /// <summary>
        /// Maps each parameter to the engine attribute behind it; a status of 1 means editable. The
        /// object must also be of the kind that owns the attribute, otherwise the parameter is
        /// locked.
        /// </summary>
        bool CheckAttributeStatus(ElementId paramId, ASConstructionTypes.ActiveConstructionElement ace)
        {
            // Starts true, so parameters with no case below stay editable.
            bool bMod = true;
            // Each case names the object kind that must own the attribute and the attribute whose
            // status is asked.
            switch (paramId.IntegerValue)
            {
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE:
                    // Each weld case requires a weld pattern; any other object is locked for weld
                    // parameters before the status is asked.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldType) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldUpType) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WIDTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldWidth) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_ANGLE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldAngle) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_THICKNESS:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldThickness) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PITCH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldPitch) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LENGTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldLength) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_GAP:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldGap) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LH_SPACING:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldLHSpacing) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_SQUARE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldSquare) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_AXIS_OFFSET:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldAxisOffset) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_RADIUS:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldRadius) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_DIAMETER:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldDiameter) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_WALL_THICKNESS:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldWallThickness) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_FLAT:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldPrepFlat) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_GAP:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldPrepDepth) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_ANGLE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldPrepAngle) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_HEIGHT:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldHeight) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WALL_THICKNESS:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldWallThickness) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_DEPTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.WeldPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kWeldPrepDepth) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PROFILE_TYPE:
                    // Profile type is editable only on plates whose size attribute allows it;
                    // beams and other objects are locked.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Plate && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSize) == 1;
                    break;
                // Dynamic profiles, plates and special parts use the construction item attribute;
                // other atomic elements use the member assembly attribute.
                case (int)ASBuiltInParameter.STEEL_ELEM_CITEM_NAME:
                {
                    // Dynamic profiles are tested first, so a dynamic profile that is also a plate
                    // uses this branch.
                    if (ace.IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kDynamicProfileItem))
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kConstructionItem) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.Plate)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kConstructionItem) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.SpecialPart)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kConstructionItem) == 1;
                    else
                        bMod = ace is Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kAs_Member_Assembly_1) == 1;
                }
                    break;
                // Countable bolt patterns, anchors and connectors ask the attribute directly; free
                // hole features ask it too; any other object keeps the default true.
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_X:
                    if (ace is Autodesk.AdvanceSteel.Modelling.CountableScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension1) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        // A hole feature driven by a connection keeps its pattern fixed; only a
                        // free hole feature asks the attribute status. The same rule recurs for
                        // every pattern and hole value below.
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension1) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_Y:
                    // Same rule as the X count, with the second dimension attribute.
                    if (ace is Autodesk.AdvanceSteel.Modelling.CountableScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension2) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension2) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_X:
                    // Finite rectangular bolt patterns, anchors and connectors ask the attribute;
                    // other bolt patterns keep true here, and the arranger check decides them.
                    if (ace is Autodesk.AdvanceSteel.Modelling.FinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kLengthX) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kLengthX) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_Y:
                    // Same rule as length X, for the Y direction.
                    if (ace is Autodesk.AdvanceSteel.Modelling.FinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kLengthY) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kLengthY) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_X:
                    // Countable bolt patterns, anchors and connectors ask the attribute for the X
                    // edge distance.
                    if (ace is Autodesk.AdvanceSteel.Modelling.CountableScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension3) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension3) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_Y:
                    // Same rule as the X edge distance, for Y.
                    if (ace is Autodesk.AdvanceSteel.Modelling.CountableScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension4) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension4) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_X:
                    // Both rectangular bolt pattern kinds, anchors and connectors ask the
                    // attribute for X spacing.
                    if ((ace is Autodesk.AdvanceSteel.Modelling.InfinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.FinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector))
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSpacingX) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSpacingX) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_Y:
                    // Same rule as X spacing, for Y.
                    if ((ace is Autodesk.AdvanceSteel.Modelling.InfinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.FinitRectScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector))
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSpacingY) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSpacingY) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER:
                    // Circular bolt patterns, anchors and connectors ask the attribute for the
                    // pattern count.
                    if ((ace is Autodesk.AdvanceSteel.Modelling.CircleScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector))
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension3) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension5) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_RADIUS:
                    // Circular bolt patterns, anchors and connectors ask the attribute for the
                    // pattern radius.
                    if ((ace is Autodesk.AdvanceSteel.Modelling.CircleScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern || ace is Autodesk.AdvanceSteel.Modelling.Connector))
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension1) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension6) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_GRADE:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_GRADE:
                    // Bolt and anchor grade share one case, so either pattern kind qualifies for
                    // either parameter.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kGrade) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ASSEMBLY:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_ASSEMBLY:
                    // Bolt and anchor assembly share one case, with the same two pattern kinds.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kAssemblyType) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_DIAMETER:
                    // Bolt and anchor diameter share one case and ask the size attribute.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSize) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_COATING:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_COATING:
                    // Bolt and anchor coating share one case and ask the coating attribute.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern || ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCoating) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_GRADE:
                    // Shear stud values need a connector; any other object is locked.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Connector && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kGrade) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_STANDARD:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Connector && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kAssemblyType) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_DIAMETER:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Connector && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSize) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_LENGTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Connector && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kLengthX) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_LENGTH:
                    // Anchor length needs an anchor pattern; bolts are locked for it.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kAnchorLength) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_FASTENER_ASSEMBLY_LOCATION:
                    // Objects other than connectors and bolt patterns keep the default, editable.
                    if (ace is Autodesk.AdvanceSteel.Modelling.Connector)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kConstructionItem) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kConstructionItem) == 1;
                    // Ends the assembly location case.
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_START:
                    // Shortening values need a beam shortening object.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamShortening && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kShortenStart) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_END:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamShortening && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kShortenEnd) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_BOTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamShortening && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kShortenBoth) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE:
                    {
                        // Hole parameters apply only to hole features; any other object keeps the
                        // default true, and a hole feature driven by a connection is always
                        // locked.
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleType) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_DIAMETER:
                    if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                    {
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        if (chf.HasDrivingPassiveConstructionObject)
                            bMod = false;
                        else
                            bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kSize) == 1;
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_SIZE:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleSize) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_POS:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHolePosition) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleNut) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_ALIGNMENT:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_DIR:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleDirection) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_LENGTH:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleLength) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_SQUARE:
                    {
                        if (ace is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = ace as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            if (chf.HasDrivingPassiveConstructionObject)
                                bMod = false;
                            else
                                bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleNutSquare) == 1;
                        }
                    }
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_TYPE:
                    // Fillet values need a vertical fillet feature.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.PlateFeatVertFillet && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension3) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_THICKNESS:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.PlateFeatVertFillet && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension1) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_RADIUS_B:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.PlateFeatVertFillet && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension4) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH:
                    // The width maps to a different attribute for each feature kind; kinds not
                    // listed keep the default true.
                    if (ace is Autodesk.AdvanceSteel.Modelling.PlateFeatVertFillet)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kDimension1) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.BeamNotch)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeRadius) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.PlateFeatContour)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kContourRadius) == 1;
                    else if (ace is Autodesk.AdvanceSteel.Modelling.PlateContourNotch || ace is Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch)
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kNotchRadius) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_ANGLE:
                    // Notch angle and type need a beam notch.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamNotch && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeAngle) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_TYPE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamNotch && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeType) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_LENGTH:
                    // Extended notch values need the extended beam notch kind.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamNotchEx && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeMilledLength) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_DEPTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamNotchEx && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeMilledDepth) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_OUT_CUT:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.BeamNotchEx && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeOutCut) == 1;
                    break;
                // A notch or contour with an editable radius allows its length; contour notches
                // follow their notch radius; anything else is locked.
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH:
                    if (ace is Autodesk.AdvanceSteel.Modelling.BeamNotch && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kCopeRadius) == 1)
                    {
                        bMod = true;
                        break;
                    }
                    else if (ace is Autodesk.AdvanceSteel.Modelling.PlateFeatContour && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kContourRadius) == 1)
                    {
                        bMod = true;
                        break;
                    }
                    else if (ace is Autodesk.AdvanceSteel.Modelling.PlateContourNotch || ace is Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch)
                    {
                        bMod = ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kNotchRadius) == 1;
                        break;
                    }

                    // Example: a beam shortening asked about center-line length is locked.
                    bMod = false;

                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BOUNDARY_TYPE:
                    // Example: a plate contour with an editable gap attribute allows the boundary
                    // type; a beam notch is locked.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.PlateFeatContour && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kContourGap) == 1) ||
                        ((ace is Autodesk.AdvanceSteel.Modelling.PlateContourNotch || ace is Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kNotchGap) == 1);
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZEND:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZSTART:
                    // Contour z-limits here need a contour notch whose z-clip attribute is
                    // editable; IsContourParameterModifiable also limits them by clip mode, and
                    // IsParameterModifiable requires both.
                    bMod = (ace is Autodesk.AdvanceSteel.Modelling.PlateContourNotch || ace is Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch) && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kNotchZClip) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_INVERTED:
                    // Bolt-only values need a screw bolt pattern; anchors and connectors are
                    // locked for them.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kInverted) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_EXTRA_LENGTH:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kExtraLength) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_HOLE_TOLERANCE:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kHoleTolerance) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_FASTENER_PRELOADED:
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kPreloaded) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ORIENTATION:
                    // Anchor orientation needs an anchor pattern.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.AnchorPattern && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kAnchorOrientation) == 1;
                    break;
                case (int)ASBuiltInParameter.STEEL_ELEM_TYPE_NAME:
                    // Type name is editable only on plates whose role attribute allows it.
                    bMod = ace is Autodesk.AdvanceSteel.Modelling.Plate && ace.getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute.kRole) == 1;
                    break;
                // Comments and mark are locked only on dynamic profiles.
                case (int)ASBuiltInParameter.STEEL_ELEM_COMMENTS_PARAM:
                case (int)ASBuiltInParameter.STEEL_ELEM_MARK_PARAM:
                    // Example: a dynamic profile has comments and mark locked; a plate or beam
                    // keeps them editable.
                    bMod = !ace.IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kDynamicProfileItem);
                    break;
                default:
                    break;
            }

            // A single parameter can be locked here even when the arranger, weld and contour
            // checks allowed it.
            return bMod;
        }

        /// <summary>
        /// Returns null when the id is not set, the attachments are missing, or a hole-type edit is
        /// pending for another parameter.
        /// </summary>
        public ParameterValue GetParameterValue(ElementId paramId)
        {
            // Null is returned for a null id and for missing attachments.
            ParameterValue val = null;
            if (null == _extId)
                return val;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
            {
                // The bare unique id keys the pending UI values.
                Guid extId = _extId.ExtId;

                //Did we override this value in the ui?
                if (attachments.HasUiTrickParamValue(extId, paramId, out val))
                    return val;

                // Receives the pending hole-type value; only its presence matters here.
                ParameterValue uiTTClassValue = null;
                // While a pending hole-type edit exists for this object, every other parameter
                // reads as null, because the other hole values depend on the type and would be
                // stale until the change is applied.
                if (attachments.HasUiTrickParamValue(extId, new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE), out uiTTClassValue))
                    return null;

                using (new FabricationReadOnlyTransaction(_doc))
                {
                    // The whole id is used for the lookup.
                    Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);

                    // Material is read as a design-model material id; an atomic element with no
                    // mapped material returns null.
                    if (paramId.IntegerValue == (int)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM)
                    {
                        // Only atomic elements carry a material; other objects leave null.
                        Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement ae = obj as Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement;
                        if (ae != null)
                        {
                            // The model manager maps the fabrication material to a design-model
                            // material element.
                            ElementId materialId = SteelModelManager.GetMaterial(ae, _doc);
                            // InvalidElementId leaves null as the answer.
                            if (materialId != ElementId.InvalidElementId)
                                val = new ElementIdParameterValue(materialId);
                        }
                    }
                    else
                        val = SteelParameterGetter.GetValue(obj, paramId, _doc);
                }
            }

            return val;
        }
       
        /// <summary>
        /// Records a parameter edit as a property change in the attachments and, when the change
        /// list accepts it, keeps the value as a pending UI value for later reads. False is
        /// returned for a null id, missing attachments or an empty unique id.
        /// </summary>
        public bool SetParameterValue(ElementId rvtParamId, ParameterValue value)
        {
            // False for every path that does not build a change.
            bool bRet = false;

            // Null unless audit is enabled; the timing block at the end reads the same flag.
            Stopwatch watch = null;
            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch = Stopwatch.StartNew();
            }

            // A null id skips all work but the timing block still runs.
            if (null != _extId)
            {
                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                if (attachments != null)
                {
                    // The bare unique id keys both the change and the pending value.
                    Guid uid = _extId.ExtId;
                    // An empty unique id is reported and returns false.
                    if (Guid.Empty != uid)
                    {
                        // The registered change gets a copy, so it does not share the caller's
                        // value object; the original value is what gets stored as the pending UI
                        // value.
                        ParameterValue newValue = value.Copy();
                        // Material travels to the fabrication engine as its material name string,
                        // not as a design-model element id, so the id is translated here before
                        // the change is recorded.
                        if (rvtParamId.IntegerValue == (int)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM)
                        {
                            // Empty until a valid material id is translated.
                            string newVal = "";
                            // This cast throws if a material change arrives with a value that is
                            // not an element id; callers are expected to send only element id
                            // values for this parameter.
                            ElementId materialId = ((ElementIdParameterValue)value).Value;
                            if (materialId != ElementId.InvalidElementId )
                            {
                                // The helper turns the material element into the fabrication
                                // material name; an empty result is reported by the assertion
                                // below.
                                newVal = HelperMethods.GetMaterialForASElement(materialId, _doc, false);
                                SCAssert.Assert(!string.IsNullOrEmpty(newVal), "Revit model extension error: Revit material not registered in maps!");
                            }
                            else
                            {
                                // An invalid material id still registers a change, carrying an
                                // empty material name.
                                SCAssert.Assert(false, "Invalid material id !");
                            }
                            
                            // The copy made above is replaced, so for material the change carries
                            // a string value while the pending UI value stays the element id.
                            newValue = new StringParameterValue(newVal);
                        }

                        ChangeInfo_BasicChange changeInfo;
                        // The change carries the unique id, the parameter id and the value to
                        // apply.
                        changeInfo = new ChangeInfo_PropertyChange(uid, rvtParamId, newValue);

                        // The result is true as soon as the change is built, even when the change
                        // list refuses it; the pending UI value is stored only when registration
                        // succeeds.
                        bRet = true;
                        // Registration can refuse a change; the pending value is then not stored.
                        if (attachments.RevitChanges.RegisterChange(changeInfo))
                        {
                            // The pending value is kept so that GetParameterValue and
                            // IsParameterModifiable answer from it until the fabrication engine
                            // applies the change.
                            attachments.RevitChanges.StoreUiTrickParamValue(uid, rvtParamId, value);

                            // The library is also told about the pending value, with the parameter
                            // id cast to a built-in parameter.
                            SteelModelLibrary.Instance.UpdateUiTrickParamValues(_doc, uid, (BuiltInParameter)rvtParamId.IntegerValue, value);
                        
                        }
                        
                    }
                    else
                    {
                        // Reported only when attachments exist; a null id returns false quietly.
                        SCAssert.Assert(false, "Revit model extension error: asking to change as element that does not exist");
                    }
                }
            }

            if (SteelDwgSettingsManager.Instance.EnableAudit)
            {
                watch.Stop();
                // Elapsed time goes under the "RegisterChange-params" key.
                Timers.Instance.AddTime("RegisterChange-params", watch.ElapsedMilliseconds);
            }

            return bRet;
        }

        /// <summary>
        /// Bolt patterns get their arranger from their class; hole features, connectors and anchors
        /// read it from the object; anything else is kInvalid.
        /// </summary>
        private static Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType GetArrangerType(Autodesk.AdvanceSteel.CADAccess.FilerObject fo)
        {
            // kInvalid for null and for objects of any other kind.
            Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType arrangerType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kInvalid;
            if (fo != null)
            {
                if (fo is Autodesk.AdvanceSteel.Modelling.FinitRectScrewBoltPattern || 
                    fo is Autodesk.AdvanceSteel.Modelling.InfinitRectScrewBoltPattern)
                {
                    // Rectangular bolt patterns, finite and infinite, are reported as rectangular
                    // without reading an arranger.
                    arrangerType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType;
                }
                else if (fo is Autodesk.AdvanceSteel.Modelling.InfinitMidScrewBoltPattern)
                {
                    // The infinite middle-line bolt pattern reports the middle-line arranger.
                    arrangerType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kMiddleLineArrangerType;
                }
                else if (fo is Autodesk.AdvanceSteel.Modelling.CircleScrewBoltPattern)
                {
                    // Circular bolt patterns report the circular arranger.
                    arrangerType = Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kCircularArrangerType;
                }
                else if (fo is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                {
                    Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature chf = fo as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                    // Hole features report their arranger's type.
                    arrangerType = chf.Arranger.Type;
                }
                else if (fo is Autodesk.AdvanceSteel.Modelling.Connector)
                {
                    Autodesk.AdvanceSteel.Modelling.Connector conn = fo as Autodesk.AdvanceSteel.Modelling.Connector;
                    // Connectors report their arranger's type.
                    arrangerType = conn.Arranger.Type;
                }
                else if (fo is Autodesk.AdvanceSteel.Modelling.AnchorPattern)
                {
                    Autodesk.AdvanceSteel.Modelling.AnchorPattern anchor = fo as Autodesk.AdvanceSteel.Modelling.AnchorPattern;
                    // Anchor patterns report their own arranger type.
                    arrangerType = anchor.ArrangerType;
                }
            }
            // Used by both parameter listing methods to pick pattern parameters.
            return arrangerType;
        }

        /// <summary>
        /// Lists the read-only computed parameters for the object type, such as beam weights and
        /// total fastener lengths.
        /// </summary>
        public void ListAllParams(out IList<ElementId> paramIds)
        {
            // Created first so callers always get a list, even for a null id.
            paramIds = new List<ElementId>();
            if (null == _extId)
                return;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                // The whole id is used for the lookup.
                Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                GeomObjectType objType;

                // A null object or an unmapped type leaves the list empty.
                if (obj != null &&
                    SteelModelManager.GetAssociatedObjectType(obj, out objType))
                {
                    // Pattern-like types share the radius rule; the type blocks below add further
                    // values.
                    if (objType == GeomObjectType.HoleFeature ||
                        objType == GeomObjectType.BoltPattern ||
                        objType == GeomObjectType.AnchorPattern ||
                        objType == GeomObjectType.ShearStudPattern)
                    {
                        // The arranger type comes from the class or the object, as GetArrangerType
                        // decides.
                        Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType ast = GetArrangerType(obj);
                        // Pattern radius is listed here for rectangular and middle-line
                        // arrangements.
                        if (ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType ||
                            ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kMiddleLineArrangerType)
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_RADIUS));
                    }
                    
                    // Beams list their computed cut length, weights, paint area, volume and
                    // length.
                    if (objType == GeomObjectType.Beam)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_CUT_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_WEIGHT));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_EXACT_WEIGHT));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_PAINT_AREA));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_VOLUME));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_LENGTH));
                    }

                    // Example: a finite rectangular bolt pattern lists the pattern radius and the
                    // bolt grip length.
                    if (objType == GeomObjectType.BoltPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_GRIP_LENGTH));
                    }
                    // Anchor patterns add their total length.
                    if (objType == GeomObjectType.AnchorPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_TOTAL_LENGTH));
                    }
                    // Shear stud patterns add their total length.
                    if (objType == GeomObjectType.ShearStudPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_TOTAL_LENGTH));
                    }
                }
            }
        }

        /// <summary>
        /// Lists the parameters shown for this object; the choice depends on the object type and,
        /// for holes, fillets and patterns, on the current values.
        /// </summary>
        public void ListParams(out IList<ElementId> paramIds) 
        {
            // Created first so callers always get a list, even for a null id.
            paramIds = new List<ElementId>();
            if (null == _extId)
                return;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                // The whole id is used for the lookup.
                Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                GeomObjectType objType;

                // A null object or an unmapped type leaves the list empty.
                if (obj != null &&
                    SteelModelManager.GetAssociatedObjectType(obj, out objType))
                {
                    // Types are tested one after another without else, so hole features and
                    // patterns collect from both their own block and the arranger block below.
                    if (objType == GeomObjectType.Beam)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PROFILE_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_CITEM_NAME));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_TYPECOMMENTS_PARAM));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BODY_COLOR));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_TYPE_NAME));
                    }

                    // Bolt patterns list their fastener values, including classification and
                    // assembly location.
                    if (objType == GeomObjectType.BoltPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_GRADE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_ASSEMBLY));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_DIAMETER));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_COATING));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_WEIGHT));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_HOLE_TOLERANCE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_CLASSIFICATION_NAME));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_INVERTED));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_EXTRA_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_PRELOADED));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_ASSEMBLY_LOCATION));
                    }

                    // Anchor patterns list values like the bolt pattern, plus their orientation.
                    if (objType == GeomObjectType.AnchorPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_GRADE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ASSEMBLY));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_DIAMETER));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_COATING));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_ASSEMBLY_LOCATION));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_PRELOADED));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_CLASSIFICATION_NAME));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOLT_INVERTED));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ORIENTATION));
                    }

                    // Shear stud patterns list grade, standard, diameter, assembly location and
                    // length.
                    if (objType == GeomObjectType.ShearStudPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_GRADE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_STANDARD));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_DIAMETER));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FASTENER_ASSEMBLY_LOCATION));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_LENGTH));
                    }

                    // Plates always list their material.
                    if (objType == GeomObjectType.Plate)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM));
                        // Plate sizes and construction item are listed only when the plate is
                        // shown as a sub-element.
                        Reference reference = SteelElementProperties.GetReference(_doc, _extId.ExtId);
                        // A null reference or a non-sub-element reference lists only the material.
                        if (reference != null && reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_SUBELEMENT)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_LENGTH));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_WIDTH));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_AREA));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_VOLUME));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_WEIGHT));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_PAINT_AREA));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PLATE_EXACT_WEIGHT));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_CITEM_NAME));
                        }
                    }

                    // Every hole feature lists type and diameter before the type-specific values.
                    if (objType == GeomObjectType.HoleFeature)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_DIAMETER));

                        // The cast is read only for extended holes, which reach this code only
                        // from a hole feature.
                        Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature ch = obj as Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                        // The hole type decides which extra hole parameters apply; a pending UI
                        // edit of the type is used when present.
                        ParameterValue val = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE));
                        // An unreadable hole type lists no type-specific values.
                        if (val is IntegerParameterValue)
                        {
                            // The integer is cast to the engine's hole type enum.
                            Autodesk.AdvanceSteel.Contours.Hole.eHoleType htype = (Autodesk.AdvanceSteel.Contours.Hole.eHoleType)((val as IntegerParameterValue).Value);
                            // Example: a standard hole adds size and position; a reference hole
                            // adds nut and direction; a circular notch adds only nut.
                            if (htype == Autodesk.AdvanceSteel.Contours.Hole.eHoleType.kStandardHole)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_SIZE ));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_POS ));
                            }
                            else if (htype == Autodesk.AdvanceSteel.Contours.Hole.eHoleType.kRefHole)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_DIR));
                            }
                            else if (htype == Autodesk.AdvanceSteel.Contours.Hole.eHoleType.kCircularNotch)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT));
                            }
                            else if (htype == Autodesk.AdvanceSteel.Contours.Hole.eHoleType.kRectangularNotch)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_LENGTH));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_WIDTH));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_SQUARE));
                            }
                            else if (htype == Autodesk.AdvanceSteel.Contours.Hole.eHoleType.kExtendedHole)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_WIDTH));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_LENGTH));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_ALIGNMENT));
                                // The extended hole is read from the feature's hole; a feature
                                // without one lists no direction.
                                if (ch.Hole != null && ch.Hole is Autodesk.AdvanceSteel.Contours.ExtendedHole)
                                {
                                    Autodesk.AdvanceSteel.Contours.ExtendedHole exHole = ch.Hole as Autodesk.AdvanceSteel.Contours.ExtendedHole;
                                    int hkey;
                                    // The library maps the hole angle to a key.
                                    SteelModelLibrary.Instance.GetKeyForHoleAngle(exHole.Alpha_e, out hkey);
                                    // The key returned for the hole angle is compared against a
                                    // fixed value; only for that key does the extended hole also
                                    // expose a direction parameter, so any other key leaves the
                                    // direction out of the list.
                                    if (hkey == 5)
                                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_DIR));
                                }
                             }
                        }
                    }

                    // Example: a rectangular arranger adds counts, lengths, edge distances and
                    // spacings; a middle-line arranger adds the same without spacings; a circular
                    // arranger adds only count and radius.
                    if (objType == GeomObjectType.HoleFeature || objType == GeomObjectType.BoltPattern || objType == GeomObjectType.AnchorPattern || objType == GeomObjectType.ShearStudPattern)
                    {
                        Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType ast = GetArrangerType(obj);
                        if (ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType ||
                             ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kMiddleLineArrangerType)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_X));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_Y));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_X));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_Y));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_X));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_Y));
                        }

                        if (ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kBoltedRectangularArrangerType)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_X));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_Y));
                        }
                        else if (ast == Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kCircularArrangerType)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_PATTERN_RADIUS));
                        }                      
                    }

                    // Beam shortenings list start, end and both.
                    if (objType == GeomObjectType.BeamShortening)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_START));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_END));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_BOTH));
                    }

                    // Saw cuts list the shortening start alongside their own depth, length and
                    // rotation.
                    if (objType == GeomObjectType.BeamSawCut)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_START));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_CUT_DEPTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_CUT_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_CUT_ROTATION));
                    }

                    // Beam and plate contour cuts list the boundary, center-line values and z-clip
                    // with both limits.
                    if (objType == GeomObjectType.BeamContourCut || objType == GeomObjectType.PlateContourCut)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOUNDARY_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZCLIP));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZSTART));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZEND));
                    }

                    // Contour features list boundary and center-line values without z-clip.
                    if (objType == GeomObjectType.ContourFeature)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BOUNDARY_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH));
                    }

                    // Weld patterns list every weld value and both type names.
                    if (objType == GeomObjectType.WeldPattern)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_WIDTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_THICKNESS));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_LENGTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_PITCH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_GAP));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_LH_SPACING));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_SQUARE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_WALL_THICKNESS));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_RADIUS));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_DIAMETER));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_UP_WALL_THICKNESS));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_ANGLE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_HEIGHT));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_AXIS_OFFSET));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_DEPTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_ANGLE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_FLAT));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_GAP));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE_NAME));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE_NAME));

                    }

                    // Plate corners always list the fillet type first.
                    if (objType == GeomObjectType.PlateCorner)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_TYPE));

                        // The fillet type selects the parameters; chamfers list thickness and
                        // radius B, other types list the center-line width. Nothing extra is
                        // listed when the type cannot be read.
                        Autodesk.AdvanceSteel.CADAccess.FilerObject.eFilletTypes tp = Autodesk.AdvanceSteel.CADAccess.FilerObject.eFilletTypes.kChamfer;
                        // Read through GetParameterValue, so a pending fillet-type edit is
                        // honoured.
                        ParameterValue val = GetParameterValue(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_TYPE));
                        if (val is IntegerParameterValue)
                        {
                            tp = (Autodesk.AdvanceSteel.CADAccess.FilerObject.eFilletTypes)((val as IntegerParameterValue).Value);
                            // Example: a chamfer lists thickness and radius B; any other fillet
                            // type lists the center-line width.
                            if (tp == Autodesk.AdvanceSteel.CADAccess.FilerObject.eFilletTypes.kChamfer)
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_THICKNESS));
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_RADIUS_B));
                            }
                            else
                            {
                                paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH));
                            }
                        }
                    }

                    // Beam copes list angle and type before any extended values.
                    if (objType == GeomObjectType.BeamCope)
                    {
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_ANGLE));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_TYPE));
                        // Extended notches add milled length, rotation, milled depth and out cut.
                        if (obj is Autodesk.AdvanceSteel.Modelling.BeamNotchEx)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_LENGTH));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_ROT));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_DEPTH));
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_OUT_CUT));
                        }
                        // Every cope ends with center-line width and length.
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH));
                        paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH));
                    }

                    // Leader lines list their type only when shown as a sub-element.
                    if (objType == GeomObjectType.LeaderLine)
                    {
                        Reference reference = SteelElementProperties.GetReference(_doc, _extId.ExtId);
                        if (reference != null && reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_SUBELEMENT)
                        {
                            paramIds.Add(new ElementId((BuiltInParameter)ASBuiltInParameter.STEEL_ELEM_LEADER_LINE_TYPE));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// A fixed list of the parameters this link supports; any other id is rejected.
        /// </summary>
        public bool IsParameterValid(ElementId paramId)
        {
            // The parameter id is switched on as an integer against the extension's parameter
            // enum.
            switch (paramId.IntegerValue)
            {
                case (int)ASBuiltInParameter.STEEL_ELEM_PROFILE_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_CITEM_NAME:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_GRADE:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_ASSEMBLY:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_COATING:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_GRADE:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ASSEMBLY:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_COATING:
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_GRADE:
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_STANDARD:
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_FASTENER_ASSEMBLY_LOCATION:
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_START:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_END:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_SHTEN_BOTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOUNDARY_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZSTART:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZEND:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CENTER_LINE_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_FEAT_CONTOUR_ZCLIP:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PITCH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_GAP:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_LH_SPACING:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_SQUARE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_WALL_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_RADIUS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_WALL_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_ANGLE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_HEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_AXIS_OFFSET:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_DEPTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_ANGLE:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_FLAT:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_PREP_GAP:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_X:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_X:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_LENGTH_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_X:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_EDGE_DISTANCE_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_X:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_SPACING_Y:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_NUMBER:
                case (int)ASBuiltInParameter.STEEL_ELEM_PATTERN_RADIUS:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_DIAMETER:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_SIZE:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_POS:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_DIR:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_SQUARE:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_ALIGNMENT:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_NUT_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_TYPE_NAME:
                case (int)ASBuiltInParameter.STEEL_ELEM_WELD_UP_TYPE_NAME:
                case (int)ASBuiltInParameter.STEEL_ELEM_CUT_DEPTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_CUT_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_CUT_ROTATION:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_THICKNESS:
                case (int)ASBuiltInParameter.STEEL_ELEM_HOLE_FIL_RADIUS_B:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_ANGLE:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCH_TYPE:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_ROT:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_MILLED_DEPTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_NOTCHEX_OUT_CUT:
                case (int)ASBuiltInParameter.STEEL_ELEM_MATERIAL_PARAM:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_WEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_HOLE_TOLERANCE:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_INVERTED:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_EXTRA_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_FASTENER_PRELOADED:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_PAINT_AREA:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_WEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_EXACT_WEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_ORIENTATION:
                case (int)ASBuiltInParameter.STEEL_ELEM_ANCHOR_TOTAL_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BOLT_GRIP_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_SHEARSTUD_TOTAL_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_TYPECOMMENTS_PARAM:
                case (int)ASBuiltInParameter.STEEL_ELEM_BODY_COLOR:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_CUT_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_AREA:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_WEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_EXACT_WEIGHT:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_PAINT_AREA:
                case (int)ASBuiltInParameter.STEEL_ELEM_BEAM_VOLUME:
                case (int)ASBuiltInParameter.STEEL_ELEM_TYPE_NAME:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_LENGTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_WIDTH:
                case (int)ASBuiltInParameter.STEEL_ELEM_PLATE_VOLUME:
                case (int)ASBuiltInParameter.STEEL_ELEM_LEADER_LINE_TYPE:
                    // Every listed id is valid whatever the object type; the object is not
                    // consulted.
                    return true;
                default:
                    break;
            }

            // Any id not listed above is rejected.
            return false;
        }

        #endregion
        #region normal

        /// <summary>
        /// Plates and contour notches take their normal from the contour plane; bolt, anchor and
        /// stud patterns from their own normal. Returns false with a zero vector otherwise.
        /// </summary>
        public bool GetNormal(out XYZ normal)
        {
            // Zero is set before any check, so every false return leaves a zero vector.
            normal = new XYZ(0.0, 0.0, 0.0);
            if (null == _extId)
                return false;

            
            // plate normal
            CurveLoop cl = GetCurveLoop();
            // GetCurveLoop opens and closes its own transaction before the lookups below.
            if (cl != null)
            {
                // The plane is fitted to the contour loop.
                Plane plane = cl.GetPlane();
                // A contour whose plane cannot be found returns false without trying the pattern
                // normals.
                if (plane != null)
                {
                    // The plane's normal is returned as given, without reorientation.
                    normal = plane.Normal;
                    return true;
                }
            }
            else
            {
                // Reached only when the object has no contour.
                SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
                if (attachments != null)
                {
                    using (new FabricationReadOnlyTransaction(_doc))
                    {
                        Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                        // Bolt patterns are tried first.
                        Autodesk.AdvanceSteel.Modelling.BoltPattern boltPattern = obj as Autodesk.AdvanceSteel.Modelling.BoltPattern;
                        if (boltPattern != null)
                        {
                            // The bolt normal is converted to a design-model vector.
                            normal = boltPattern.BoltNormal.ToXYZ();
                            return true;
                        }

                        // Anchor patterns are tried second.
                        Autodesk.AdvanceSteel.Modelling.AnchorPattern anchorPattern = obj as Autodesk.AdvanceSteel.Modelling.AnchorPattern;
                        if (anchorPattern != null)
                        {
                            normal = (anchorPattern as Autodesk.AdvanceSteel.Modelling.BoltPattern).Normal.ToXYZ();
                            return true;
                        }

                        // Connectors are tried last.
                        Autodesk.AdvanceSteel.Modelling.Connector conn = obj as Autodesk.AdvanceSteel.Modelling.Connector;
                        if (conn != null)
                        {
                            // The connector normal is converted to a design-model vector.
                            normal = conn.Normal.ToXYZ();
                            return true;
                        }
                    }
                }
            }

            // Reached for objects with neither a contour nor a pattern normal, and for missing
            // attachments.
            return false;
        }

        /// <summary>
        /// Returns the outer contour of a plate, plate contour notch or beam multi-contour notch;
        /// null for other objects.
        /// </summary>
        public CurveLoop GetCurveLoop()
        {
           // A null id returns null before any lookup.
           if (null == _extId)
               return null;

           // Stays null for unsupported types, missing attachments or a missing object.
           Autodesk.AdvanceSteel.Geometry.Polyline3d poly = null;
          
           SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
           if (attachments != null)
           {
               using (new FabricationReadOnlyTransaction(_doc))
               {
                   // The whole id is used for the lookup.
                   Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);

                   if (obj != null)
                   {
                       // Switches on the type code reported by the object.
                       switch (obj.Type())
                       {
                           case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kPlate:
                           {
                               
                               Autodesk.AdvanceSteel.Modelling.Plate plate = obj as Autodesk.AdvanceSteel.Modelling.Plate;
                               // An identity matrix keeps the contour in model coordinates.
                               poly = plate.GetOuterContour(new Autodesk.AdvanceSteel.Geometry.Matrix3d(), false, true, Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kNormal);
                               break;
                           }
                             
                           case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kPlateContourNotch:
                           {
                               Autodesk.AdvanceSteel.Modelling.PlateContourNotch plateNotch = obj as Autodesk.AdvanceSteel.Modelling.PlateContourNotch;

                               Autodesk.AdvanceSteel.Geometry.Point3d[] poly3d;
                               // The notch's contour points are read first.
                               plateNotch.getContourPolygon(out poly3d);
                               // Vertex information comes from the notch and is passed with the
                               // points.
                               double[] vertInfo = plateNotch.VertexInformation;
                               // The polygon is built closed, with a tolerance of 1e-4.
                               poly = new Autodesk.AdvanceSteel.Geometry.Polyline3d(poly3d, vertInfo, plateNotch.Normal, true,1e-4);
                               break;
                           }

                           case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamMultiContourNotch:
                           {
                               Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch multiNotch = obj as Autodesk.AdvanceSteel.Modelling.BeamMultiContourNotch;
                               // The multi-contour notch gives its polygon directly.
                               poly = multiNotch.GetPolygon();
                               break;
                           }
                       }
                   }
               }
           }

           // Reached after the transaction has closed.
           switch (poly)
           {
               case null:
                   return null;

               default:
                   // The conversion to a design-model curve loop happens outside the fabrication
                   // transaction.
                   return poly.ToCurveLoop();
           }
        }

        #endregion

        #region Modifier

        /// <summary>
        /// Lists features on this element; features driven by a connection are included only when
        /// createdByConn is true, plain features always.
        /// </summary>
        public IList<Guid> GetModifiers(bool createdByConn)
        {

            // Returned empty for a null id, missing attachments, a non-atomic object or an
            // exception.
            IList<Guid> outList = new List<Guid>();

            if (null == _extId)
                return outList;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return outList;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // Null for objects that are not atomic elements, which leaves the list empty.
                    Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement ac = SteelModelManager.Instance.GetASObject(_doc, _extId) as Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement;
                    if (ac != null)
                    {
                        // The features are requested with the argument false.
                        IEnumerable<ASObjectsMgd.Database.ObjectId> drives = ac.GetFeatures(false);
                        if (drives != null)
                        {
                            foreach (ASObjectsMgd.Database.ObjectId feature in drives)
                            {
                                // Each feature id is opened through the database manager; ids that
                                // are not feature objects are skipped.
                                Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject feat = Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(feature) as Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject;
                                if (feat != null)
                                {
                                    // A non-null passive object means the feature is driven by a
                                    // connection.
                                    Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject passiveCon = feat.DrivingPassiveConstructionObject;

                                    if (passiveCon != null)
                                    {
                                        if (createdByConn)
                                        {
                                            //This modifier was created by a connection, add it!
                                            outList.Add(feat.GetUniqueId());
                                        }
                                    }
                                    else
                                    {
                                        //Just a plain modifier
                                        outList.Add(feat.GetUniqueId());
                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }

            // Example: three features, one driven by a connection, give two ids when createdByConn
            // is false and three when it is true.
            return outList;
        }

        #endregion

        /// <summary>
        /// Only elements driven by a user connection count as editable here.
        /// </summary>
        public bool IsEditable()
        {
            // False is the answer for a null id and for missing attachments.
            bool editable = false;

            if (null == _extId)
            {
                return editable;
            }

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
            {
                return editable;
            }

            using (new FabricationReadOnlyTransaction(_doc))
            {
                // The whole id is used for the lookup.
                Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);

                if (obj != null && (obj is Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement))
                {
                    Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement ce = obj as Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement;

                    // Example: a plate driven by a user connection is editable; a free plate or
                    // one driven by another kind of connection is not.
                    editable = (ce.HasDrivingPassiveConstructionObject && ce.DrivingPassiveConstructionObject is Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject);

                }
            }

            return editable;
        }

        /// <summary>
        /// Does nothing when the id is not set.
        /// </summary>
        public void ElementHardChanged()
        {

            if (null == _extId)
                return;

            // Passes the bare unique id to the dynamic updater; no transaction or attachment
            // lookup is needed.
            SteelModelDynamicUpdater.ElementHardChanged(_doc, _extId.ExtId);
        }

        /// <summary>
        /// True when the element drives something that is not a feature; a user connection counts
        /// only if it in turn drives a non-feature.
        /// </summary>
        public bool HasNonModifierSubelements()
        {
            // False for a null id, a missing object or an object that is not a passive
            // construction object.
            bool ret = false;

            if (null == _extId)
                return ret;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                // The whole id is used for the lookup.
                Autodesk.AdvanceSteel.CADAccess.FilerObject obj = SteelModelManager.Instance.GetASObject(_doc, _extId);
                // Only passive construction objects have drivens to inspect.
                if (obj != null && (obj is Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject))
                {
                    Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject pas = obj as Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject;
                    if (pas != null)
                    {
                        // The drivens of the passive object, each given by object id.
                        IEnumerable<ASObjectsMgd.Database.ObjectId> subelements = pas.Drivens;
                        // No drivens leaves the answer false.
                        if (subelements.Any())
                        {
                            foreach(ASObjectsMgd.Database.ObjectId id in subelements)
                            {
                                // The loop stops at the first non-feature found.
                                if (ret)
                                    break;

                                // Each driven is opened through the static filer-object lookup.
                                Autodesk.AdvanceSteel.CADAccess.FilerObject fo = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject(id);
                                if (fo is Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject)
                                    continue;

                                // Null when the driven is not a user auto connection.
                                Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject uac = fo as Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject;
                                if (uac != null)
                                {
                                    // A user connection is looked through to the objects it
                                    // drives.
                                    IEnumerable<ASObjectsMgd.Database.ObjectId> passives = uac.Drivens;
                                    if(passives.Any())
                                    {
                                        foreach(ASObjectsMgd.Database.ObjectId id2 in passives)
                                        {
                                            // Each object driven by the nested connection is
                                            // opened.
                                            Autodesk.AdvanceSteel.CADAccess.FilerObject fo2 = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject(id2);
                                            if (fo2 is Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject)
                                                continue;

                                            // A non-feature found inside the nested connection
                                            // ends the inner loop; the outer loop stops at its
                                            // next pass.
                                            ret = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Example: drivens [feature, user connection driving only
                                    // features, plate] skip the first two and return true at the
                                    // plate.
                                    ret = true;
                                    break;
                                }
                            }
                            
                        }
                    }
                }
            }


            return ret;
        }

        /// <summary>
        /// True when the feature is driven by a connection; false for any non-feature object.
        /// </summary>
        public bool IsModifierCreatedByConn()
        {
            // False for a null id, missing attachments, a non-feature object or an exception.
            bool ret = false;
            if (null == _extId)
                return false;

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments == null)
                return false;

            using (new FabricationReadOnlyTransaction(_doc))
            {
                try
                {
                    // Null for any object that is not a feature, which leaves false.
                    Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject fo = SteelModelManager.Instance.GetASObject(_doc, _extId) as Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject;
                    if (fo != null)
                    {
                        // The answer is the feature's own flag for having a driving passive
                        // object.
                        ret = fo.HasDrivingPassiveConstructionObject;
                    }
                }
                catch (Exception ex)
                {
                    SCAssert.Assert(false, "Revit model extension error: " + ex.Message);
                }
            }

            return ret;
        }

    }
}
