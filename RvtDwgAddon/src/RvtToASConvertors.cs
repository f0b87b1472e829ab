/*
 * Holds three helpers that link Revit elements to an Advance Steel model. ExternalConElemenImpl
 * gives Advance Steel connection code a coordinate system and material for one Revit element: it
 * takes an origin and normal from the element's kind, then sizes the axes from the bounding box in
 * millimetres. SteelModelChanges keeps handle-keyed lists of changed, new and erased steel items,
 * plus handle transfers, and keeps the lists consistent as items are added.
 * SteelModelDynamicUpdater is a Revit updater that shares a static per-document store with its
 * static notification methods. Those methods collect elements to check out and elements to delete;
 * Execute then deletes the queued elements, and Clear drops a document's entry.
 */
using System;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Structure.StructuralSections;

using StructConvert = Autodesk.Revit.DB.Structure;
using ASCAD=Autodesk.AutoCAD.Geometry;
using CAD =Autodesk.AutoCAD.DatabaseServices;

using Win = System.Windows;

using AOS=Autodesk.AdvanceSteel;
using AdvSteel=Autodesk.AdvanceSteel;
using AOSG=Autodesk.AdvanceSteel.Geometry;
using AOSCnx = Autodesk.AdvanceSteel.ConstructionTypes;
using AOD=Autodesk.AdvanceSteel.DocumentManagement;
using AOSP=Autodesk.AdvanceSteel.Profiles;
using AOSC=Autodesk.AdvanceSteel.CADAccess;
using RvtASGConv=RvtASGeomConversions.GeometryConversion;


namespace RvtDwgAddon
{
    #region ExternalConElemenImpl helper class

    /// <summary>
    /// Adapts one Revit element and its document to Advance Steel's IExternalElement. CS and
    /// Material are computed again on every read, and nothing is cached.
    /// </summary>
    internal class ExternalConElemenImpl : AOSCnx.IExternalElement
    {
        /// <summary>
        /// Either field may be null. The getters then return an identity matrix or an empty string
        /// instead of throwing.
        /// </summary>
        private Element     _rvtElem;
        private Document    _rvtDoc;

        public ExternalConElemenImpl(Element rvtElem, Document rvtDoc)
        {
            _rvtElem = rvtElem;
            _rvtDoc = rvtDoc;
        }

        public AOSG.Matrix3d CS
        {
            get 
            { 
                return getCS(); 
            }
        }

        public string Material
        {
            get 
            { 
                return getMaterial();
            }
        }

        /// <summary>
        /// Returns the Material of the object that GetObjectData yields for the element. Returns an
        /// empty string when the element or document is null, or when that call returns null.
        /// </summary>
        private string getMaterial()
        {
            if (_rvtElem is null || _rvtDoc is null)
                return String.Empty;

            var revitObj = _rvtElem.GetObjectData(_rvtDoc);
            if (revitObj != null)
                return revitObj.Material;

            return String.Empty;
        }

        /// <summary>
        /// First takes an origin and normal from the element kind (floor/wall, wall foundation, or
        /// family instance). It then builds two perpendicular axes, scales all three axes to half
        /// the bounding-box extents in millimetres, and converts the origin from feet to
        /// millimetres. If no branch finds usable data, it returns the identity matrix.
        /// </summary>
        private AOSG.Matrix3d getCS()
        {
            if (_rvtElem is null || _rvtDoc is null)
                return AOSG.Matrix3d.kIdentity;

            AOSG.Vector3d normal = AOSG.Vector3d.kZAxis;
            AOSG.Point3d origin = AOSG.Point3d.kOrigin;
            bool bHasValidData = false;

            // A floor or wall uses the contour from HelperMethods. The contour is first shifted by
            // the returned offset along its own normal, so its centre sits at the offset location.
            if (_rvtElem is Floor || _rvtElem is Wall)
            {
                AOSG.Polyline3d contour;
                double dOffset;
                HelperMethods.GetContourFromElement(_rvtElem, out contour, out dOffset);
                // A zero offset skips the translation. With dOffset = 0.5, the contour moves 0.5
                // feet along its normal before its centre is taken.
                if (System.Math.Abs(dOffset) > 0.0)
                {
                    var mtx = new AOSG.Matrix3d();
                    mtx.SetToTranslation(dOffset * contour.Normal);
                    contour.TransformBy(mtx);
                }

                // This centre is only kept when the bounding box below is null. Otherwise the
                // bounding-box midpoint replaces it.
                origin = contour.GravityCenter;
                normal = contour.Normal;
                bHasValidData = true;
            }
            else if (_rvtElem is WallFoundation)
            {
                // Only the first top-level Solid in the geometry is used. If none is found at that
                // level, bHasValidData stays false and the identity matrix is returned.
                var opt = new Options();
                opt.ComputeReferences = true;

                var geomElement = _rvtElem.get_Geometry(opt);
                var solid = geomElement.OfType<Solid>().FirstOrDefault();

                if (solid != null)
                {
                    // The planar face's normal and origin become the reference plane.
                    var realPlane = HelperMethods.GetPlanarFace(solid, true/*use first found if no horizontal found*/);
                    normal = RvtASGConv.ToVector(realPlane.FaceNormal);
                    origin = RvtASGConv.ToPoint(realPlane.Origin);
                    bHasValidData = true;
                }
            }
            else if (_rvtElem is FamilyInstance)
            {
                // as structural column
                FamilyInstance fi = (FamilyInstance)_rvtElem;
                // A structural column takes its origin from its location point and keeps the
                // default Z-axis normal.
                if (fi.StructuralType == StructuralType.Column)
                {
                    LocationPoint lpt = _rvtElem.Location as LocationPoint;
                    if (lpt != null)
                    {
                        origin = RvtASGConv.ToPoint(lpt.Point);
                        bHasValidData = true;
                    }
                }
                else
                {
                    // Any other family instance uses the midpoint of its structural definition
                    // curve and that data's normal. For example, endpoints (0,0,0) and (10,0,0)
                    // give origin (5,0,0).
                    StructuralElementDefinitionData sedd;
                    StructuralSectionUtils.GetStructuralElementDefinitionData(_rvtDoc, _rvtElem.Id, out sedd);

                    if (sedd != null && sedd.Curve != null)
                    {
                        AOSG.Point3d p1 = RvtASGConv.ToPoint(sedd.Curve.GetEndPoint(0));
                        AOSG.Point3d p2 = RvtASGConv.ToPoint(sedd.Curve.GetEndPoint(1));
                        origin = new AOSG.Point3d(0.5 * (p1.x + p2.x), 0.5 * (p1.y + p2.y), 0.5 * (p1.z + p2.z));
                        normal = RvtASGConv.ToVector(sedd.Normal);
                        bHasValidData = true;
                    }
                }
            }

            // Stays the identity when bHasValidData is false.
            AOSG.Matrix3d ret = AOSG.Matrix3d.kIdentity;

            if (bHasValidData)
            {
                // got the normal for the ref plane, now we create x and y directions

                AOSG.Vector3d vxn = normal.GetPerpVector();
                // vyn is perpendicular to both the normal and vxn, so together with the normal
                // they form an orthogonal set of axes.
                AOSG.Vector3d vyn = normal.CrossProduct(vxn);

                // The box is taken for the active view of the element's own document. It can be
                // null, for example when there is no active view, and the else branch handles that
                // case.
                BoundingBoxXYZ bb = _rvtElem.get_BoundingBox(_rvtElem.Document.ActiveView);
                if (bb != null)
                {
                    Transform t = bb.Transform;
                    // Only the midpoint and the distances between the corners are used, and neither
                    // depends on their order.
                    AOSG.Point3d maxCorner = RvtASGConv.ToPoint(t.OfPoint(bb.Max));
                    AOSG.Point3d minCorner = RvtASGConv.ToPoint(t.OfPoint(bb.Min));

                    // Midpoint of the two corners. For max (2,2,2) and min (0,0,0) this gives
                    // (1,1,1). It replaces any origin chosen above.
                    origin = maxCorner + (minCorner - maxCorner)/2.0;

                    // Planes through maxCorner, with normals vxn, vyn and normal respectively.
                    // Projecting minCorner onto two of them keeps only its offset along the third
                    // axis.
                    var xPlane          = new AOSG.Plane(maxCorner, vxn);
                    var zPlane          = new AOSG.Plane(maxCorner, vyn);
                    var perpPlane       = new AOSG.Plane(maxCorner, normal);

                    // convert Revit dimensions, i.e. feets, into mm for AS
                    double lLenX = (maxCorner.DistanceTo(minCorner.OrthoProject(zPlane).OrthoProject(perpPlane)) /2.0)*304.8;
                    // Projecting onto the vyn and normal planes leaves the extent along vxn; half
                    // of it is converted to millimetres. An extent of 2 ft gives 1 ft × 304.8 =
                    // 304.8 mm. A zero extent falls back to 200 mm.
                    vxn *= (lLenX > 0.0 ? lLenX : 200.0);

                    // The same method for the vyn direction: projecting onto the vxn and normal
                    // planes keeps the extent along vyn.
                    double lLenZ = (maxCorner.DistanceTo(minCorner.OrthoProject(xPlane).OrthoProject(perpPlane)) /2.0)*304.8;
                    vyn *= (lLenZ > 0.0 ? lLenZ : 200.0);

                    // The half-thickness along the normal, again with a 200 mm default for a zero
                    // extent.
                    double lLenT = (maxCorner.DistanceTo(minCorner.OrthoProject(xPlane).OrthoProject(zPlane)) /2.0)*304.8;
                    normal *= (lLenT > 0.0 ? lLenT : 200.0);
                }
                else
                {
                    // fallback if bbox is null; should never happen
                    vxn *= 200.0;
                    // Without a bounding box, every axis gets a length of 200 and the origin keeps
                    // the value from the element-kind branch.
                    vyn *= 200.0;
                    normal *= 200.0;
                }

                // The origin is converted from feet to millimetres here. The axis vectors keep the
                // scaled lengths set above.
                ret.SetCoordSystem(origin*304.8, vxn, vyn, normal);
            }

            return ret;
        }
    }
    #endregion

    #region SteelModelChanges helper class

    /// <summary>
    /// Keeps three change lists, each mapping a handle string to an item Guid, plus records of
    /// handle transfers for the same Guid. Each Add method removes or merges entries in the other
    /// lists. For example, an item created and then erased leaves no entry at all.
    /// </summary>
    internal class SteelModelChanges
    {
        /// <summary>
        /// Each property returns the live dictionary, so later Add calls show through it. A later
        /// SetFrom replaces the dictionary, and a view taken earlier then keeps pointing at the old
        /// one.
        /// </summary>
        internal IReadOnlyDictionary<string, Guid> ChangedItems  => _changedItems;
        internal IReadOnlyDictionary<string, Guid> NewItems      => _newItems;
        internal IReadOnlyDictionary<string, Guid> ErasedItems   => _erasedItems;

        /// <summary>
        /// Unlike the other lists, this one is exposed as a mutable IDictionary.
        /// </summary>
        internal IDictionary<Guid, HandleTransfer> TransferredItems => _transferredItems;

        internal SteelModelChanges()
        {
            _changedItems = new Dictionary<string, Guid>();
            _newItems = new Dictionary<string, Guid>();
            _erasedItems = new Dictionary<string, Guid>();

            _transferredItems = new Dictionary<Guid, HandleTransfer>();
            _transferredItemsOldHandleNewUid = new Dictionary<string, Guid>();
        }

        // copy constructor
        internal SteelModelChanges(SteelModelChanges other)
        {
            // A null argument gives empty lists, exactly as the default constructor does.
            SetFrom(other);
        }

        // assignment operator
        internal void SetFrom(SteelModelChanges other)
        {
            // The dictionaries are copied, but the HandleTransfer values are shared references. An
            // ItemTransferred call on one copy therefore changes the newHandle seen by the other.
            if (other != null)
            {
                _changedItems = new Dictionary<string, Guid>(other._changedItems);
                _newItems = new Dictionary<string, Guid>(other._newItems);
                _erasedItems = new Dictionary<string, Guid>(other._erasedItems);

                _transferredItems = new Dictionary<Guid, HandleTransfer>(other._transferredItems);
                _transferredItemsOldHandleNewUid = new Dictionary<string, Guid>(other._transferredItemsOldHandleNewUid);
            }
            else
            {
                _changedItems = new Dictionary<string, Guid>();
                _newItems = new Dictionary<string, Guid>();
                _erasedItems = new Dictionary<string, Guid>();

                _transferredItems = new Dictionary<Guid, HandleTransfer>();
                _transferredItemsOldHandleNewUid = new Dictionary<string, Guid>();
            }
        }

        // fixes up the erasure/creation list after a recompute
        internal void Normalize()
        {
            // Each transfer is expected to have its old handle in the erased list and its new
            // handle in the new list. The pair is merged into one changed entry. For transfer U
            // {old "A", new "B"}: A leaves erased, B leaves new, and changed["B"] = U. Transfers
            // are not cleared, so a second call hits the asserts.
            foreach (KeyValuePair<Guid, HandleTransfer> kvp in _transferredItems)
            {
                Guid eUid = kvp.Key;
                string strOldHandle = kvp.Value.oldHandle;
                string strNewHandle = kvp.Value.newHandle;

                if (_erasedItems.ContainsKey(strOldHandle))
                {
                    _erasedItems.Remove(strOldHandle);

                    if (_newItems.ContainsKey(strNewHandle))
                    {
                        _newItems.Remove(strNewHandle);
                        _changedItems[strNewHandle] = eUid;
                    }
                    else
                        SCAssert.Assert(false, "Revit model extension error: we lost a new / transferred item");
                }
                else
                    SCAssert.Assert(false, "Revit model extension error: we lost an erased / transferred item");
            }
        }

        // cases where we have to keep track of transfer of elements:
        // New / Erased : first new, then erased - so we get 2 entries the first having newHandle, the second oldHandle

        internal void ItemTransferred(string strOldHandle, string strNewHandle, Guid uid)
        {
            // When the Guid already has a transfer, the chain is collapsed: A→B followed by B→C
            // leaves {old A, new C}. The old-handle lookup keeps only the first old handle, A.
            HandleTransfer info;
            if (_transferredItems.TryGetValue(uid, out info))
            {
                SCAssert.Assert(info.newHandle == strOldHandle, "Revit model extension error: unexpected transferred item");
                info.newHandle = strNewHandle;
            }
            else
            {
                _transferredItems.Add(uid, new HandleTransfer { oldHandle = strOldHandle, newHandle = strNewHandle });
                _transferredItemsOldHandleNewUid[strOldHandle] = uid;
            }
        }

        /// <summary>
        /// Drops the transfer only when the handle matches either end. An unknown Guid only
        /// triggers the assert.
        /// </summary>
        private void RemoveTransferInfo(Guid uid, string strHandle)
        {
            HandleTransfer info;
            if (_transferredItems.TryGetValue(uid, out info))
            {
                if (info.newHandle == strHandle || info.oldHandle == strHandle)
                {
                    _transferredItems.Remove(uid);
                    _transferredItemsOldHandleNewUid.Remove(info.oldHandle);
                }
            }
            else
                SCAssert.Assert(false, "Revit model extension error: inconsistent transfer information??");
        }

        /// <summary>
        /// A mutable class, so ItemTransferred can update newHandle in place inside the dictionary.
        /// </summary>
        internal class HandleTransfer
        {
            public string oldHandle;
            public string newHandle;
        }

        /// <summary>
        /// A handle already in the new list only has its Guid updated there. A handle in the erased
        /// list is ignored. Only other handles go to the changed list.
        /// </summary>
        internal void AddChangedItem(string strHandle, Guid uid)
        {
            bool bAddItem = true;
            if (_newItems.ContainsKey(strHandle))
            {
                // Flapping: recreated after deletion

                _newItems[strHandle] = uid;
                bAddItem = false;
            }
            if (_erasedItems.ContainsKey(strHandle))
                bAddItem = false;

            if (bAddItem)
                _changedItems[strHandle] = uid;
        }

        /// <summary>
        /// A handle becoming new stops counting as changed. If the handle was erased, it is
        /// asserted and not added. A handle that is already new keeps its first Guid.
        /// </summary>
        internal void AddNewItem(string strHandle, Guid uid)
        {
            bool bAddItem = true;
            if (_changedItems.Keys.Contains(strHandle))
                _changedItems.Remove(strHandle);

            if (_erasedItems.Keys.Contains(strHandle))
            {
                SCAssert.Assert(false, "Revit model extension error: how could an item be new after it was erased??");
                bAddItem = false;
            }

            if (bAddItem && !_newItems.ContainsKey(strHandle))
                _newItems.Add(strHandle, uid);
        }

        /// <summary>
        /// Skips all cross-list checks. Dictionary.Add throws ArgumentException if a handle is
        /// already in the new list.
        /// </summary>
        internal void AddNewItems(Dictionary<string, Guid> items)
        {
            foreach (KeyValuePair<string, Guid> kvp in items)
                _newItems.Add(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// An erase removes any changed entry. Erasing a new item cancels both entries, so nothing
        /// is recorded as erased. Only a handle that was not new ends up in the erased list.
        /// </summary>
        internal void AddErasedItem(string strHandle, Guid uid)
        {
            if (_changedItems.Keys.Contains(strHandle))
                _changedItems.Remove(strHandle);

            if (_newItems.Keys.Contains(strHandle))
            {
                _newItems.Remove(strHandle);
                Guid transferredErasedItemUid;
                HandleTransfer transferInfo;
                // When this Guid was transferred, its transfer record is dropped. If the
                // transfer's old handle is still listed as erased, that entry is re-pointed to
                // this Guid.
                if(_transferredItems.TryGetValue(uid, out transferInfo))
                {
                    // was already created element transferred into another object, erase the old
                    // object instead of the one with the new handle then

                    RemoveTransferInfo(uid, strHandle);
                    if (_erasedItems.ContainsKey(transferInfo.oldHandle))
                        _erasedItems[transferInfo.oldHandle] = uid;
                }
                // scenario: E1 created, E2 transferred into E1, then E1 transferred into 
                // E3: then E3 handle & uid - but the list of transfered item "knows" E1 - 
                // we use this information to track incremental transfers.
                // (we also check _transferredItems if it contains the element + delete
                // the 'ancestor' transfer info - this is for completness only)
                else if(_transferredItemsOldHandleNewUid.TryGetValue(strHandle, out transferredErasedItemUid))
                {
                    // The handle is the old end of a transfer stored under another Guid, found
                    // through the reverse lookup. That transfer record and the lookup entry are
                    // dropped.
                    RemoveTransferInfo(transferredErasedItemUid, strHandle);
                    _transferredItemsOldHandleNewUid.Remove(strHandle);
                }
            }
            else
                _erasedItems[strHandle] = uid;
        }

        /// <summary>
        /// Transfers alone do not count as changes, and only the three lists are checked.
        /// </summary>
        internal bool AnyChanges()
        {
            return  _changedItems.Any() || 
                    _newItems.Any()     ||
                    _erasedItems.Any();
        }

        /// <summary>
        /// Plain removals with no transfer bookkeeping. Removing a missing handle does nothing.
        /// </summary>
        internal void RemoveErasedItem(string strHandle)
        {
            _erasedItems.Remove(strHandle);
        }

        internal void RemoveNewItem(string strHandle)
        {
            _newItems.Remove(strHandle);
        }

        /// <summary>
        /// Collects Guids from all three lists into one set, so a Guid listed under several handles
        /// appears once.
        /// </summary>
        internal HashSet<Guid> GetChangedIds()
        {
            var touchedUids = new HashSet<Guid>();
            
            // there is no explicit change set for new items
            // explicit creation signal is sent before the modifications
            // take place for new items
            touchedUids.UnionWith(_newItems.Values);
            touchedUids.UnionWith(_erasedItems.Values);
            touchedUids.UnionWith(_changedItems.Values);

            return touchedUids;
        }

        // change lists
        private Dictionary<string, Guid> _changedItems;
        /// <summary>
        /// Keys are handles and values are item Guids. The Add methods keep a handle out of the
        /// other lists in most paths.
        /// </summary>
        private Dictionary<string, Guid> _newItems;
        private Dictionary<string, Guid> _erasedItems;

        // for transfers (handle change) the transition info we might have to track at some point
        // can help better collect information so we do it, 
        // strictly speaking we don't need the old handle, but good to have it)
        private Dictionary<Guid, HandleTransfer> _transferredItems;
        /// <summary>
        /// Reverse lookup from the first old handle of each transfer to its Guid. AddErasedItem
        /// uses it to follow chained transfers.
        /// </summary>
        private Dictionary<string, Guid> _transferredItemsOldHandleNewUid;
    }

    #endregion

    #region SteelModelDynamicUpdater

    /// <summary>
    /// Each document's pending work is kept in a static map. The static notification methods add
    /// elements to check out and a regen closure, and ElementsDeleted queues Revit elements for
    /// deletion; Execute then deletes the queued elements. The map entry stays until Clear is
    /// called.
    /// </summary>
    internal class SteelModelDynamicUpdater : IUpdater
    {
        /// <summary>
        /// Revit identifies the updater by this add-in Guid and updater Guid pair, so registration
        /// and the trigger setup must use the same value.
        /// </summary>
        static private UpdaterId m_updaterId = new UpdaterId(new AddInId(new Guid("9f2e732a-289e-4185-b701-15d33c31653f")), new Guid("6EAEAFDE-25A1-4167-8FC0-855C51264DA1"));

        /// <summary>
        /// Does nothing for documents without sync state, or while DuringSTC is set. Otherwise it
        /// deletes what ElementsDeleted queued.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            var dataDoc = data.GetDocument();
            if (!SteelModelSyncState.HasStateFor(dataDoc))
                return;

            var syncState = SteelModelSyncState.Instance(dataDoc);
            if (syncState != null && syncState.DuringSTC)
                return;

            CompleteDeletion(dataDoc);
        }

        /// <summary>
        /// Deletes all queued elements in one Delete call, which needs an active transaction such
        /// as the one Revit provides during updater execution. The queue itself is left in place.
        /// </summary>
        public void CompleteDeletion(Document doc)
        {
            UnprocessedInfo info;
            if (m_sDocumentInfo.TryGetValue(doc, out info))
            {
                if (info.Elements2Delete != null && info.Elements2Delete.Any())
                {
                    // The queued set is copied into a new set for the call.
                    var handset = new HashSet<ElementId>();
                    handset.UnionWith(info.Elements2Delete);
                    doc.Delete(handset);
                }
            }
        }

        /// <summary>
        /// Returns an empty set unless the document is workshared and has attachments. Otherwise it
        /// unions the Revit ids of the regen closure's basic closure with any explicitly queued
        /// checkouts. External ids that map to InvalidElementId are dropped.
        /// </summary>
        public static HashSet<ElementId> GetElements2Checkout(Document doc)
        {
            var retVal = new HashSet<ElementId>();
            var attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null && doc.IsWorkshared)
            {
                UnprocessedInfo unpInfo = null;
                // With no entry for the document, unpInfo stays null and the result is empty.
                m_sDocumentInfo.TryGetValue(doc, out unpInfo);
                var relink = attachments.RevitLink;
                if (relink != null)
                {
                    if (unpInfo != null)
                    {
                        if (unpInfo.RegenInfo != null)
                        {
                            var closure = unpInfo.RegenInfo.getBasicRegenClosure();
                            retVal.UnionWith(closure.Select(e => relink.GetRevitId(e)).
                                Where(e => e != ElementId.InvalidElementId));
                        }

                        if (unpInfo.Elements2Checkout != null && unpInfo.Elements2Checkout.Any())
                            retVal.UnionWith(unpInfo.Elements2Checkout);
                    }
                }
                else
                    SCAssert.Assert(false, "Revit model extension error: cannot access Rvt-AS links dictionary");
            }
            return retVal;
        }

        /// <summary>
        /// Only for workshared documents with attachments. It creates the document entry and its
        /// regen closure on first use, then records the inputs with reason kNotify.
        /// </summary>
        public static void FabricationConnectionExploded(Document doc, IEnumerable<Guid> inputObjects)
        {
            if (inputObjects != null && inputObjects.Any())
            {
                var attachments = SteelModelManager.Instance.GetAttachments(doc);
                if (attachments != null && doc.IsWorkshared)
                {
                    UnprocessedInfo unpInfo = null;
                    if (!m_sDocumentInfo.TryGetValue(doc, out unpInfo))
                    {
                        unpInfo = new UnprocessedInfo();
                        unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);
                        m_sDocumentInfo.Add(doc, unpInfo);
                    }
                    else if (unpInfo.RegenInfo == null)
                        unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);

                    unpInfo.RegenInfo.AddChangedItems(inputObjects, Worksharing.RegenInfo.eRegenReason.kNotify);
                }
            }
        }

        /// <summary>
        /// Uses the same lazy setup as FabricationConnectionExploded. The regen reason recorded for
        /// the new objects depends on the geometry type.
        /// </summary>
        public static void FabricationElementWillBeCreated(Document doc, 
                                                Autodesk.Revit.DB.Steel.GeomObjectType type,
                                                IEnumerable<Guid> inputObjects)
        {
            if (inputObjects != null && inputObjects.Any())
            {
                var attachments = SteelModelManager.Instance.GetAttachments(doc);
                if (attachments != null && doc.IsWorkshared)
                {
                    UnprocessedInfo unpInfo = null;
                    m_sDocumentInfo.TryGetValue(doc, out unpInfo);
                    if (unpInfo == null)
                    {
                        unpInfo = new UnprocessedInfo();
                        unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);
                        m_sDocumentInfo.Add(doc, unpInfo);
                    }
                    else if(unpInfo.RegenInfo == null)
                        unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);

                    // Members, gratings, railings, plates, bolts, screws and nuts count as hard
                    // feature changes. Joints and bars only notify. Welds, holes and texts are
                    // weak feature changes.
                    switch (type)
                    {
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Member:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Grating:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Railing:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Plate:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Bolt:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Screw:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Nut:
                            unpInfo.RegenInfo.AddChangedItems(inputObjects, Worksharing.RegenInfo.eRegenReason.kHardFeatureChanged);
                            break;
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Joint:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Bar:
                            // A new external object (joints, bars) -> the host hasn't changed 
                            unpInfo.RegenInfo.AddChangedItems(inputObjects, Worksharing.RegenInfo.eRegenReason.kNotify);
                            break;
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Weld:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Hole:
                        case Autodesk.Revit.DB.Steel.GeomObjectType.Text:
                            // A new child object (weld, hole) -> the host has changed ...
                            unpInfo.RegenInfo.AddChangedItems(inputObjects, Worksharing.RegenInfo.eRegenReason.kWeakFeatureChanged);
                            break;
                        // Any other type only triggers the assert, and nothing is recorded.
                        default:
                            SCAssert.Assert(false, "Revit model extension error: unhandled object creation (for checkout)");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Records a single id with reason kHardChange, using the same lazy creation of the entry
        /// and regen closure.
        /// </summary>
        public static void ElementHardChanged(Document doc, Guid extIdChanged)
        {
            var attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null && doc.IsWorkshared)
            {
                UnprocessedInfo unpInfo = null;
                if (!m_sDocumentInfo.TryGetValue(doc, out unpInfo))
                {
                    unpInfo = new UnprocessedInfo();
                    unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);
                    m_sDocumentInfo.Add(doc, unpInfo);
                }
                else if (unpInfo.RegenInfo == null)
                    unpInfo.RegenInfo = new Worksharing.RegenClosure(attachments, false);

                unpInfo.RegenInfo.AddChangedItem(extIdChanged, Worksharing.RegenInfo.eRegenReason.kHardChange);
            }
        }

        /// <summary>
        /// Unlike the other notifiers, this one also runs for documents that are not workshared.
        /// The deletion queue is filled in either case; the checkout set is filled only when the
        /// document is workshared.
        /// </summary>
        public static void ElementsDeleted(Document doc, IList<Guid> extIdsDeleted)
        {
            if (extIdsDeleted == null || !extIdsDeleted.Any())
                return;

            var attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments != null)
            {
                var relink = attachments.RevitLink;

                // here we have to regen the closure of all elements to be deleted - since their
                // "documents" won't be "read" if they aren't loaded => this is due to the fact
                // that the SDA doesn't notify the API that objects were actually deleted
                // only the top object ...

                var dclsr       = new RvtDeleteClosure();
                // The extended closure contains the elements that depend on the deleted ids and
                // must also go away.
                var delClosure  = dclsr.GetExtendedClosureFor(doc, extIdsDeleted.ToHashSet(), ClosureChangeType.kDeletedObject);

                // now remove all repeating IDs
                delClosure.ExceptWith(extIdsDeleted);

                // Only closure members that have a Revit counterpart are queued; the deleted ids
                // themselves were removed from the set just above.
                var revit2Delete = new HashSet<ElementId>(delClosure.Select(e => relink.GetRevitId(e)).
                                                          Where(e => e != ElementId.InvalidElementId));

                // The explicit ids plus their closure, used for the checkout computation.
                var totalUids2Del = extIdsDeleted.ToHashSet();
                totalUids2Del.UnionWith(delClosure);

                var elements2Checkout = new HashSet<ElementId>();
                if (doc.IsWorkshared)
                {
                    // A RegenClosure created only for this call with reason kErased. Only its
                    // basic closure is kept, as Revit ids; the stored RegenInfo is not touched.
                    var regenInfo = new Worksharing.RegenClosure(attachments, false);
                    regenInfo.AddChangedItems(totalUids2Del, Worksharing.RegenInfo.eRegenReason.kErased);
                
                    var basicRegenClosure = regenInfo.getBasicRegenClosure();
                    elements2Checkout.UnionWith(basicRegenClosure.Select(e => relink.GetRevitId(e)).
                                                    Where(e => e != ElementId.InvalidElementId));
                }

                UnprocessedInfo unpInfo = null;
                // A new entry starts with empty sets and a null RegenInfo. For an existing entry,
                // any null set is replaced before the union.
                if (!m_sDocumentInfo.TryGetValue(doc, out unpInfo))
                {
                    unpInfo = new UnprocessedInfo()
                    {
                        Elements2Checkout = new HashSet<ElementId>(),
                        Elements2Delete = new HashSet<ElementId>()
                    };
                    m_sDocumentInfo.Add(doc, unpInfo);
                }
                else
                {
                    if (unpInfo.Elements2Checkout == null)
                        unpInfo.Elements2Checkout = new HashSet<ElementId>();
                    if (unpInfo.Elements2Delete == null)
                        unpInfo.Elements2Delete = new HashSet<ElementId>();
                }

                // Results are unioned, so repeated deletions add up until Clear removes the entry.
                unpInfo.Elements2Checkout.UnionWith(elements2Checkout);
                unpInfo.Elements2Delete.UnionWith(revit2Delete);
            }
        }

        /// <summary>
        /// Drops all pending state for the document. Nothing happens if there is none.
        /// </summary>
        public static void Clear(Document doc)
        {
            m_sDocumentInfo.Remove(doc);
        }

        /// <summary>
        /// Static access to the same id that GetUpdaterId returns, usable before any instance
        /// exists.
        /// </summary>
        public static UpdaterId UpdaterId
        {
            get { return m_updaterId; }
        }

        public string GetAdditionalInformation()
        {
            return "Steel Fabrication Updater: Ensures consistency of Steel Fabriucation information in the model.";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.FreeStandingComponents; // We have no local changes, so this doesn't matter (so it should not be executed early in the executing queue)
        }

        public UpdaterId GetUpdaterId()
        {
            return m_updaterId;
        }

        public string GetUpdaterName()
        {
            return "Steel Fabrication Updater";
        }

        /// <summary>
        /// Pending work for one document. RegenInfo is created lazily by the notifiers, and the
        /// sets start empty, although the callers still guard against null.
        /// </summary>
        private class UnprocessedInfo
        {
            public Worksharing.RegenClosure RegenInfo = null;
            public HashSet<ElementId> Elements2Checkout = new HashSet<ElementId>();
            public HashSet<ElementId> Elements2Delete = new HashSet<ElementId>();
        }

        /// <summary>
        /// Keyed by the Document object and shared by all instances and static methods. Entries
        /// stay until Clear is called.
        /// </summary>
        private static Dictionary<Document, UnprocessedInfo> m_sDocumentInfo = new Dictionary<Document, UnprocessedInfo>();
    }
    #endregion
}
