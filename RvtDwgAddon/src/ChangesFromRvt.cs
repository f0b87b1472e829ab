/*
 * Collects changes made on the Revit side to steel elements and either runs each one at once
 * inside a fabrication transaction or queues it, merging it with earlier queued changes for the
 * same element. Queued work is copied into a separate task by GetTask, which gets its data from
 * BuildTaskData and BinaryData and later runs every change in Execute or ExecuteSync. Alongside
 * the queue, the class keeps per-element "UI trick" transforms, which are pushed into the steel
 * model manager's transform cache so that elements show their pending placement. It also keeps
 * trick parameter values and a set of Revit ids that are being calculated. Each queued change
 * records undo data in an UndoItemInfoTemp, which UndoRegisterChange uses to roll back both the
 * queue and the trick transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.IO;

using RvtDwgAddon.Tasks;
using RvtDwgAddon.Worksharing;
using RvtDwgAddon.FamilyProfile;

using RvtDwgAddon.Utils;
using Autodesk.Revit.DB.Steel;

namespace RvtDwgAddon
{   
    /// <summary>
    /// Pending-change task for one Revit document. The same class serves as the live collector for
    /// a document's attachments and as the queued task copy made from it.
    /// </summary>
    class ChangesFromRvt : ASTaskBase
    {
        Document _doc;
        /// <summary>
        /// Pending changes, in registration order. Entries are referenced by index from
        /// _mapObjMergeChanges and from undo records, so positions must stay stable while those
        /// references are in use.
        /// </summary>
        List<ChangeInfo_BasicChange> _changes = new List<ChangeInfo_BasicChange>();
        /// <summary>
        /// Maps the first target steel uid of a change to the indices in _changes of that uid's
        /// queued changes. MergeChanges tries these indices in order; delete changes are never
        /// recorded here.
        /// </summary>
        Dictionary<Guid, List<int>> _mapObjMergeChanges = new Dictionary<Guid, List<int>>();
        private bool disposedValue;

        // 'true' to apply ui trick transforms, 'false' to ignore them
        internal static bool ApplyUITrickTransform = true;

        /// <summary>
        /// One trick transform entry: the Revit element id it was recorded for, and the accumulated
        /// transform that is handed on to the transform cache.
        /// </summary>
        internal class TrickTransforms
        {
            public TrickTransforms() { }

            /// <summary>
            /// Set only when the entry is first created from a change or rebuilt during undo; a
            /// later merge into an existing entry leaves it unchanged.
            /// </summary>
            public ElementId _rvtId;
            public Transform _transform;
        }
        // key: element uid
        private Dictionary<Guid, TrickTransforms> _uiTrickTransforms = new Dictionary<Guid, TrickTransforms>();

        // key: element uid  ;  value: dictionary(key: parameter id, value: original parameter value) 
        private Dictionary<Guid, Dictionary<int, ParameterValue>> _uiTrickParamValues = new Dictionary<Guid, Dictionary<int, ParameterValue>>();        

        // (Rvt) ids of calculating elements
        private HashSet<ElementId> _calculatingIds = new HashSet<ElementId>();

        /// <summary>
        /// Live collector for a document; the queue, maps and trick data start empty.
        /// </summary>
        internal ChangesFromRvt(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Builds a task copy with new containers that hold the same objects: change instances,
        /// TrickTransforms entries and the inner parameter-value dictionaries are shared with the
        /// source, not duplicated. _assoc and the other task data are not carried over.
        /// </summary>
        internal ChangesFromRvt(ChangesFromRvt other)
        {
            _changes = new List<ChangeInfo_BasicChange>(other._changes);
            _mapObjMergeChanges = new Dictionary<Guid, List<int>>(other._mapObjMergeChanges);
            _doc = other._doc;

            _uiTrickTransforms = new Dictionary<Guid, TrickTransforms>(other._uiTrickTransforms);
            _uiTrickParamValues = new Dictionary<Guid, Dictionary<int, ParameterValue>>(other._uiTrickParamValues);

            _calculatingIds = new HashSet<ElementId>(other._calculatingIds);
        }

        /// <summary>
        /// Returns true and the stored Transform object itself when a trick exists for the uid.
        /// Otherwise it returns false with trf set to Transform.Identity, so callers can apply trf
        /// without a null check.
        /// </summary>
        internal bool HasUiTrickTransform(Guid asUid, out Transform trf)
        {
            bool result = false;
            trf = Transform.Identity;
            TrickTransforms tt;
            if (_uiTrickTransforms.TryGetValue(asUid, out tt))
            {
                result = true;
                trf = tt._transform;
            }
            return result;
        }

        internal bool HasAnyUiTrickTransform()
        {
            return _uiTrickTransforms.Count > 0;
        }

        /// <summary>
        /// Looks up the per-parameter dictionary by steel uid, then the value by the parameter's
        /// integer id. A missing uid, a null inner dictionary or a missing parameter all give false
        /// and a null pv.
        /// </summary>
        internal bool HasUiTrickParamValue(Guid asUid, ElementId paramId, out ParameterValue pv)
        {
            pv = null;
            Dictionary<int, ParameterValue> dummy = null;
            if (_uiTrickParamValues.TryGetValue(asUid, out dummy) && dummy != null 
                && dummy.TryGetValue(paramId.IntegerValue, out pv))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pushes the transform held by the attachments document (sad), not this object's
        /// dictionary entry, into the steel model cache for the uid. When sad reports no transform,
        /// Identity is requested instead.
        /// </summary>
        internal void SetCacheTrickTransform(SteelAttDocument sad, Guid uid)
        {
            if (sad != null)
            {
                Transform trf = null;
                sad.HasUiTrickTransform(uid, out trf);

                if (trf == null)
                {
                    trf = Transform.Identity;
                }

                if (trf != null)
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestCacheTransform(sad.RvtDoc, uid, trf);
                }
            }
        }

        /// <summary>
        /// Tricks the cache transformation pipeline in order to perform ST->Rvt transforms so that AS elements remain in-place 
        /// and use UI new CS values as in-place
        /// </summary>
        internal void ReApplyCacheTricks()
        {
            // Re-requests the cache transform for each uid that has a trick entry. Nothing happens
            // when the document has no attachments or no Revit link.
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
            if (sad != null)
            {
                RvtExtLink rvtExt = sad.RevitLink;
                if (rvtExt != null)
                {
                    foreach (var pair in _uiTrickTransforms)
                    {
                        SetCacheTrickTransform(sad, pair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the cache adjustment for each tricked uid by requesting the inverse of the
        /// locally stored trick combined with the attachments' own trick. The local dictionary is
        /// left as it is.
        /// </summary>
        internal void RevertCacheTricks()
        {
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
            if (sad != null)
            {
                RvtExtLink rvtExt = sad.RevitLink;
                if (rvtExt != null)
                {
                    foreach (var pair in _uiTrickTransforms)
                    {
                        ElementId rvtId = rvtExt.GetRevitId(pair.Key);
                        Transform sadTrf = null;

                        if (sad.HasUiTrickTransform(pair.Key, out sadTrf))
                        {
                            // T⁻¹·S, where T is this object's accumulated trick and S is the
                            // transform reported by sad. When S equals T, the cache receives
                            // identity.
                            Transform trf = pair.Value._transform.Inverse.Multiply(sadTrf);
                            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestCacheTransform(sad.RvtDoc, pair.Key, trf);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Revit model extension error: we are reversing non-existent cache");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the trick transform for the change's first target uid and records in uiit the
        /// transform it had before. For kTransformBy the change's transform is composed into the
        /// trick. For kUpdateBeam the trick gets the move from the beam's current coordinate system
        /// to the one implied by its new Revit beam data. For kDelete the trick is removed. The new
        /// value is then pushed to the cache. Does nothing when ApplyUITrickTransform is false or
        /// the document has no attachments or Revit link.
        /// </summary>
        private void StoreUITrickTransform(ChangeInfo_BasicChange newChange, UndoItemInfoTemp uiit)
        {
            if (ApplyUITrickTransform == false)
            {
                return;
            }

            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
            if (sad != null)
            {
                // Only the first target counts; with no targets this is Guid.Empty.
                Guid uid = newChange.TargetSteelElementIds.FirstOrDefault();
                bool somethingToApply = false;

                RvtExtLink rvtExt = sad.RevitLink;
                if (rvtExt != null)
                {
                    ElementId rvtId = rvtExt.GetRevitId(uid);
                    Transform newTransf = null;
                    TrickTransforms prev;
                    if (_uiTrickTransforms.TryGetValue(uid, out prev))
                    {
                        newTransf = prev._transform;
                    }
                    else
                    {
                        prev = new TrickTransforms();
                    }
                    // Null is stored when no trick existed before. UndoRegisterChange reads null
                    // as "remove the trick" rather than "restore a value".
                    uiit.PrevTrickTransforms.Add(uid, newTransf);

                    if (newChange.ChangeType == SteelElementChangeType.kTransformBy)
                    {
                        var ci = newChange as ChangeInfo_Transform;
                        if (ci != null)
                        {
                            if (newTransf != null)
                            {
                                // While dragging, the incoming transform replaces the stored trick
                                // instead of being composed with it, which matches the
                                // replace-on-merge behaviour in MergeChanges.
                                if (SteelModelSyncState.Instance(_doc).DuringDragging)
                                {
                                    prev._transform = ci.Transform;
                                }
                                else
                                {
                                    // ci·prev applies the earlier trick first and then the new
                                    // one. For example, a stored translation (1,0,0) followed by a
                                    // new translation (0,2,0) gives (1,2,0). With rotations the
                                    // order changes the result.
                                    prev._transform = ci.Transform.Multiply(newTransf);
                                }
                            }
                            else
                            {
                                prev._rvtId = rvtId;
                                // A new Transform copy, so the entry has its own instance for
                                // Dispose to release, apart from the one held by the change.
                                prev._transform = new Transform(ci.Transform);
                            }
                            _uiTrickTransforms[uid] = prev;
                            somethingToApply = true;
                        }
                    }
                    else if (newChange.ChangeType == SteelElementChangeType.kUpdateBeam)
                    {
                        if (ElementId.InvalidElementId != rvtId)
                        {
                            Element rvtElem = _doc.GetElement(rvtId);
                            if (rvtElem != null)
                            {
                                // The Revit-side object data for the element. Only BeamData is
                                // handled; any other type leaves somethingToApply false, so the
                                // undo record for this uid is dropped.
                                using (var orig = rvtElem.GetObjectData(_doc))
                                {
                                    if (orig != null && orig is BeamData)
                                    {
                                        Transform origTrf = null;
                                        // The current coordinate system is read from the AS beam
                                        // inside a read-only fabrication transaction.
                                        using (var trans = new FabricationReadOnlyTransaction(_doc))
                                        {
                                            var obj = SteelModelManager.Instance.GetASObject(_doc, uid);
                                            if (obj != null && obj is Autodesk.AdvanceSteel.Modelling.Beam)
                                            {
                                                var bm = obj as Autodesk.AdvanceSteel.Modelling.Beam;
                                                Autodesk.AdvanceSteel.Geometry.Vector3d bv1, bv2, bv3;
                                                Autodesk.AdvanceSteel.Geometry.Point3d p;
                                                Autodesk.AdvanceSteel.Geometry.Matrix3d m3d = bm.CS;
                                                m3d.GetCoordSystem(out p, out bv1, out bv2, out bv3);                                                

                                                origTrf = RvtASGeomConversions.GeometryConversion.ToTransform(m3d);
                                            }
                                            else
                                            {
                                                SCAssert.Assert(false, "Revit model extension error: asking to update beam that does not exist");
                                            }
                                        }
                                        if (origTrf != null)
                                        {
                                            BeamData bd = orig as BeamData;
                                            // Absolute tolerances of 1e-9 for the axis comparisons
                                            // below.
                                            Autodesk.AdvanceSteel.Geometry.Tol tol = new Autodesk.AdvanceSteel.Geometry.Tol(1e-9, 1e-9);
                                            Autodesk.AdvanceSteel.Geometry.Vector3d vz = bd.Normal.Normalize();
                                            Autodesk.AdvanceSteel.Geometry.Vector3d vnx = RvtASGeomConversions.GeometryConversion.ToVector(origTrf.BasisX);
                                            Autodesk.AdvanceSteel.Geometry.Vector3d vnz = RvtASGeomConversions.GeometryConversion.ToVector(origTrf.BasisZ);
                                            // rotate version of origTrf Z?
                                            if (vz.IsEqualTo(vnz, tol))
                                            {
                                                vz = vnz;
                                            }
                                            // The X axis points from the end point toward the
                                            // start point, normalized.
                                            Autodesk.AdvanceSteel.Geometry.Vector3d vx = (bd.StartPoint - bd.EndPoint).Normalize();
                                            // rotate version of origTrf X?
                                            if (vx.IsEqualTo(vnx, tol))
                                            {
                                                vx = vnx;
                                            }
                                            Autodesk.AdvanceSteel.Geometry.Point3d p3d = bd.StartPoint;
                                            // z × x gives the Y axis of a right-handed frame,
                                            // provided the normal and the beam direction are
                                            // perpendicular.
                                            Autodesk.AdvanceSteel.Geometry.Vector3d vy = vz.CrossProduct(vx);
                                            Transform newTrf = new Transform();
                                            newTrf.BasisX = RvtASGeomConversions.GeometryConversion.ToXYZ(vx);
                                            newTrf.BasisY = RvtASGeomConversions.GeometryConversion.ToXYZ(vy);
                                            newTrf.BasisZ = RvtASGeomConversions.GeometryConversion.ToXYZ(vz);
                                            // Revit Transform origins are in feet, so the AS point
                                            // is converted with ScaleToFeet before it is used.
                                            newTrf.Origin = RvtASGeomConversions.GeometryConversion.ScaleToFeet(RvtASGeomConversions.GeometryConversion.ToXYZ(p3d));

                                            // Delta that maps the current frame onto the new one:
                                            // trf·origTrf = newTrf. If the beam did not move, trf
                                            // is identity.
                                            Transform trf = newTrf.Multiply(origTrf.Inverse);
                                            Transform ti = null;
                                            sad.HasUiTrickTransform(uid, out ti);
                                            if (ti != null)
                                            {
                                                // Takes out the trick that the attachments already
                                                // report for this uid, so it is not counted twice
                                                // when this delta is composed with the stored entry
                                                // below.
                                                trf = trf.Multiply(ti.Inverse);
                                            }
                                            prev._rvtId = rvtId;
                                            if (_uiTrickTransforms.ContainsKey(uid))
                                            {
                                                prev._transform = trf.Multiply(_uiTrickTransforms[uid]._transform);
                                            }
                                            else
                                            {
                                                prev._transform = trf;
                                            }
                                            _uiTrickTransforms[uid] = prev;
                                            somethingToApply = true;
                                        }
                                        else
                                        {
                                            SCAssert.Assert(false, "Revit model extension error: failed to get beam original CS");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                SCAssert.Assert(false, "Revit model extension error: Revit element should not be null!");
                            }
                        }
                        else
                        {
                            SCAssert.Assert(false, "Revit model extension error: Revit element id should be valid");
                        }
                    }
                    else if (newChange.ChangeType == SteelElementChangeType.kDelete)
                    {
                        // Removes the trick, but somethingToApply stays false, so the undo record
                        // for this uid is also dropped below and undoing the delete does not bring
                        // the trick back.
                        _uiTrickTransforms.Remove(uid);
                    }

                    if (somethingToApply)
                    {
                        SetCacheTrickTransform(sad, uid);
                    }
                    else
                    {
                        // Keeps undo data only for uids whose trick was actually changed.
                        uiit.PrevTrickTransforms.Remove(uid);
                    }
                }
            }
        }

        /// <summary>
        /// Stores a copy of the value, keyed by steel uid and then by the parameter's integer id. A
        /// later value for the same parameter overwrites the earlier one.
        /// </summary>
        internal void StoreUiTrickParamValue(Guid asUid, Autodesk.Revit.DB.ElementId paramId, Autodesk.Revit.DB.ParameterValue newValue)
        {
            if (_uiTrickParamValues.ContainsKey(asUid))
            {
                _uiTrickParamValues[asUid][paramId.IntegerValue] = newValue.Copy();
            }
            else
            {
                _uiTrickParamValues.Add(asUid, new Dictionary<int, ParameterValue>());
                _uiTrickParamValues[asUid][paramId.IntegerValue] = newValue.Copy();
            }
        }

        /// <summary>
        /// Removes one parameter's trick value. The inner dictionary for the uid is kept even when
        /// it becomes empty.
        /// </summary>
        void RemoveUiTrickParamValue(Guid asUid, Autodesk.Revit.DB.ElementId paramId)
        {            
            if (_uiTrickParamValues.ContainsKey(asUid) && _uiTrickParamValues[asUid].ContainsKey(paramId.IntegerValue))
            {
                _uiTrickParamValues[asUid].Remove(paramId.IntegerValue);
            }
        }

        /// <summary>
        /// Decides between running the change at once and queuing it. It runs at once when the sync
        /// state forces it, idle processing is blocked, there is no UI proxy, or the change is any
        /// joint-design type. Even then it runs only when no task is in progress; otherwise a
        /// warning is shown and the change is neither run nor queued. Returns false only when the
        /// change was run at once; in every other case, including a dropped change, it returns
        /// true.
        /// </summary>
        internal bool RegisterChange(ChangeInfo_BasicChange newChange)
        {
            bool result = true;
            bool bForceDirectExecution = false;
            SteelModelSyncState ss = SteelModelSyncState.GetState(_doc);
            if (ss != null)
            {
                bForceDirectExecution = ss.ForceSyncExecution;
            }
            bForceDirectExecution = bForceDirectExecution
                || SteelConnectionUtil.IsIdleBlocked(_doc)
                || SteelModelManager.Instance.UIProxy == null;
            bForceDirectExecution = bForceDirectExecution
                || newChange.ChangeType == SteelElementChangeType.kJointDesignModuleCheck
                || newChange.ChangeType == SteelElementChangeType.kJointDesignModulePresize
                || newChange.ChangeType == SteelElementChangeType.kJointDesignEffortsChanged
                || newChange.ChangeType == SteelElementChangeType.kJointDesignModuleChanged
                || newChange.ChangeType == SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged
                || newChange.ChangeType == SteelElementChangeType.kJointDesignParameterChanged;

            if (bForceDirectExecution)
            {
                if (false == SteelModelUtilities.IsAnyTaskInProgress(_doc, true))
                {
                    result = false;
                    // Delete changes open the transaction as non-geometric; every other type
                    // counts as a geometric modification.
                    bool bIsGeometricModification = true;
                    if (SteelElementChangeType.kDelete == newChange.ChangeType)
                    {
                        bIsGeometricModification = false;
                    }
                    using (var fabTransaction = new FabricationOnlyTransaction(_doc, false, bIsGeometricModification, true))
                    {
                        ExecuteChange(newChange);
                        fabTransaction.Commit();
                    }
                }
                else
                {
                    SteelModelManager.Instance.UIProxy?.DisplayWarning(Properties.Resources.RvtExtWarning_TaskInProgressTitle,
                        Properties.Resources.RvtExtWarning_TaskInProgressMsg,
                        Properties.Resources.RvtExtWarning_TaskInProgressAddInfo);
                }
            }
            else if (SteelModelSyncState.Instance(_doc).DisableRvtReactors == false)
            {
                // Queue path, where order matters. RegisterChangeInternal fills undoInfo's merge
                // fields, StoreUITrickTransform fills its PrevTrickTransforms, and only then is
                // the completed record handed to the attachments' undo information.
                UndoItemInfoTemp undoInfo = new UndoItemInfoTemp(newChange);
                RegisterChangeInternal(newChange, undoInfo);
                StoreUITrickTransform(newChange, undoInfo);
                SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
                sad.GetUndoInfo().RegisterTempUndoInfo(_doc, undoInfo);
            }
            return result;
        }

        /// <summary>
        /// Appends newChange or merges it into a queued change for the same first target uid.
        /// Delete changes are always appended and never indexed. For any other change, each
        /// recorded index for the uid is tried in order, and the first successful MergeChanges ends
        /// the search. Despite its name, bAddNewEntry ends true when a merge happened. Example:
        /// with three queued changes and uid A indexed at [0], a change for A that cannot merge
        /// makes A's list [0,3] and is appended at index 3.
        /// </summary>
        void RegisterChangeInternal(ChangeInfo_BasicChange newChange, UndoItemInfoTemp uiit)
        {
            bool bAddNewEntry = true;
            if (SteelElementChangeType.kDelete == newChange.ChangeType)
            {
                bAddNewEntry = false;
            }
            if (bAddNewEntry)
            {
                bAddNewEntry = false;
                List<int> changes = new List<int>();
                if (_mapObjMergeChanges.TryGetValue(newChange.TargetSteelElementIds.FirstOrDefault(), out changes))
                {
                    foreach (int pos in changes)
                    {
                        if (MergeChanges(pos, newChange, uiit))
                        {
                            bAddNewEntry = true;
                            break;
                        }
                    }
                    if (!bAddNewEntry)
                    {
                        // The index is taken before the append below, so it equals the new
                        // change's position.
                        _mapObjMergeChanges[newChange.TargetSteelElementIds.FirstOrDefault()].Add(_changes.Count);
                    }
                }
                else
                {
                    _mapObjMergeChanges.Add(newChange.TargetSteelElementIds.FirstOrDefault(), new List<int> { _changes.Count });
                }
            }
            if (false == bAddNewEntry)
            {
                _changes.Add(newChange);
            }
        }

        /// <summary>
        /// Rolls back one registration using its undo record. An appended change is removed from
        /// the queue and its uid's whole index list is dropped. A merged change gets back either
        /// the transform it had or the change object it replaced, and only if the saved position is
        /// still inside the list. Trick transforms recorded in the undo data are then restored and
        /// pushed to the cache. Always returns true.
        /// </summary>
        internal bool UndoRegisterChange(UndoItemInfoTemp uiit)
        {
            if (!uiit.MergedChange)
            {
                _changes.Remove(uiit.Change);
                _mapObjMergeChanges.Remove(uiit.Change.TargetSteelElementIds.FirstOrDefault());
            }
            else
            {
                if (-1 < uiit.MergedChangePos && _changes.Count > uiit.MergedChangePos)
                {
                    if (uiit.MergedChangeTrf != null)
                    {
                        var ci = _changes[uiit.MergedChangePos] as ChangeInfo_Transform;
                        if (ci != null)
                        {
                            ci.Transform = uiit.MergedChangeTrf;
                        }
                    }
                    else
                    {
                        _changes[uiit.MergedChangePos] = uiit.MergedChangeOld;
                    }
                }
            }
            #region CACHE
            if (uiit.PrevTrickTransforms != null && uiit.PrevTrickTransforms.Count != 0)
            {
                SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
                if (sad != null)
                {
                    RvtExtLink rvtExt = sad.RevitLink;
                    foreach (var pair in uiit.PrevTrickTransforms)
                    {
                        bool somethingToRestore = false;
                        // Null means the uid had no trick before this change, so the entry is
                        // deleted.
                        if (pair.Value == null)
                        {
                            _uiTrickTransforms.Remove(pair.Key);
                            somethingToRestore = true;
                        }
                        else
                        {
                            TrickTransforms prev;
                            if (_uiTrickTransforms.TryGetValue(pair.Key, out prev))
                            {
                                prev._transform = pair.Value;
                                somethingToRestore = true;
                            }
                            else if (rvtExt != null)
                            {
                                ElementId rvtId = rvtExt.GetRevitId(pair.Key);
                                if (ElementId.InvalidElementId != rvtId)
                                {
                                    prev = new TrickTransforms();
                                    prev._rvtId = rvtId;
                                    prev._transform = pair.Value;
                                    _uiTrickTransforms.Add(pair.Key, prev);
                                    somethingToRestore = true;
                                }
                            }
                        }

                        if (somethingToRestore)
                        {
                            SetCacheTrickTransform(sad, pair.Key);
                        }
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Tries to fold newChange into the queued change at pos. A merge happens only when both
        /// have the same ChangeType, and for kPropChanged also the same ParameterId. Most types
        /// simply replace the older change and save it in uiit. Transforms compose unless a drag is
        /// in progress. Types not listed assert and return false. uiit is null when changes are
        /// reloaded from BinaryData, so no undo data is written then.
        /// </summary>
        internal bool MergeChanges(int pos, ChangeInfo_BasicChange newChange, UndoItemInfoTemp uiit)
        {
            bool result = false;
            if (pos < 0 || pos >= _changes.Count)
            {
                SCAssert.Assert(false, "Cannot merge change to an invalid entry !");
                return false;
            }
            switch (newChange.ChangeType)
            {
                case SteelElementChangeType.kJointDesignModuleCheck:
                case SteelElementChangeType.kJointDesignModulePresize:
                case SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged:
                case SteelElementChangeType.kJointDesignModuleChanged:
                case SteelElementChangeType.kJointDesignParameterChanged:
                case SteelElementChangeType.kJointDesignEffortsChanged:
                case SteelElementChangeType.kCreateJoint:
                case SteelElementChangeType.kCreateCustomJoint:
                case SteelElementChangeType.kJointTypeOrInputChanged:
                case SteelElementChangeType.kCustomJointTypeOrInputChanged:
                    {
                        if (_changes[pos].ChangeType == newChange.ChangeType)
                        {
                            if (uiit != null)
                            {
                                uiit.MergedChange = true;
                                uiit.MergedChangePos = pos;
                                uiit.MergedChangeOld = _changes[pos];
                            }
                            _changes[pos] = newChange;
                            result = true;
                        }
                    }
                    break;
                case SteelElementChangeType.kUpdateBeam:
                    {
                        if (_changes[pos].ChangeType == newChange.ChangeType)
                        {
                            if (uiit != null)
                            {
                                uiit.MergedChange = true;
                                uiit.MergedChangePos = pos;
                                uiit.MergedChangeOld = _changes[pos];
                            }
                            _changes[pos] = newChange;
                            result = true;
                        }
                    }
                    break;
                case SteelElementChangeType.kPropChanged:
                    {
                        if (_changes[pos].ChangeType == newChange.ChangeType
                            && (_changes[pos] as ChangeInfo_PropertyChange).ParameterId == (newChange as ChangeInfo_PropertyChange).ParameterId)
                        {
                            if (uiit != null)
                            {
                                uiit.MergedChange = true;
                                uiit.MergedChangePos = pos;
                                uiit.MergedChangeOld = _changes[pos];
                            }
                            _changes[pos] = newChange;
                            result = true;
                        }
                    }
                    break;
                case SteelElementChangeType.kTransformBy:
                    {
                        if (_changes[pos].ChangeType == newChange.ChangeType)
                        {
                            result = true;
                            if (SteelModelSyncState.Instance(_doc).DuringDragging)
                            {
                                if (uiit != null)
                                {
                                    uiit.MergedChange = true;
                                    uiit.MergedChangePos = pos;
                                    uiit.MergedChangeOld = _changes[pos];
                                }
                                _changes[pos] = newChange;
                            }
                            else
                            {
                                var ci = _changes[pos] as ChangeInfo_Transform;
                                if (uiit != null)
                                {
                                    uiit.MergedChange = true;
                                    uiit.MergedChangePos = pos;
                                    uiit.MergedChangeTrf = ci.Transform;
                                }
                                // The new transform applies after the stored one. For example, a
                                // stored translation (1,0,0) followed by a 90° rotation about Z
                                // sends the origin to (1,0,0) and then to (0,1,0). Multiply
                                // returns a new Transform, so the reference saved in
                                // MergedChangeTrf keeps the old value for undo.
                                ci.Transform = (newChange as ChangeInfo_Transform).Transform.Multiply(ci.Transform);
                            }
                        }
                    }
                    break;
                case SteelElementChangeType.kJointDlgChange:
                   {
                        if (_changes[pos].ChangeType == newChange.ChangeType)
                        {
                            if (uiit != null)
                            {
                                uiit.MergedChange = true;
                                uiit.MergedChangePos = pos;
                                uiit.MergedChangeOld = _changes[pos];
                            }
                            _changes[pos] = newChange;
                            result = true;
                        }
                   }
                    break;
                default:
                    SCAssert.Assert(false, "Revit model extension error: unimplemented change type merging");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Applies one change to the model. kTransformBy goes through TransformByImpl with the
        /// current AllowJointTransform, kPropChanged through SetParameterValueImpl, and the
        /// remaining listed types through the change's own Execute. A failure id set by the
        /// parameter path is posted as a warning for the first target uid. Unknown types assert and
        /// return false.
        /// </summary>
        bool ExecuteChange(ChangeInfo_BasicChange ci)
        {
            bool result = false;
            FailureDefinitionId failureId = null;
            Guid guid = ci.TargetSteelElementIds.FirstOrDefault();
            SteelElementChangeType chngType = ci.ChangeType;
            switch (chngType)
            {
                case SteelElementChangeType.kTransformBy:
                    result = ChangesFromRvtImpl.TransformByImpl(_doc, guid, (ci as ChangeInfo_Transform).Transform, AllowJointTransform);
                    break;
                case SteelElementChangeType.kUpdateBeam:
                    result = ci.Execute(_doc);
                    break;
                case SteelElementChangeType.kPropChanged:
                    {
                        ChangeInfo_PropertyChange pci = ci as ChangeInfo_PropertyChange;
                        if (pci != null)
                        {
                            result = ChangesFromRvtImpl.SetParameterValueImpl(_doc, guid, pci.ParameterId, pci.ParameterValue, out failureId);
                            // The trick value for this parameter is dropped after the set attempt,
                            // whether the set succeeded or not.
                            RemoveUiTrickParamValue(guid, pci.ParameterId);
                        }
                    }
                    break;
                case SteelElementChangeType.kJointDlgChange:
                case SteelElementChangeType.kDelete:
                case SteelElementChangeType.kJointDesignModuleCheck:
                case SteelElementChangeType.kJointDesignModulePresize:
                case SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged:
                case SteelElementChangeType.kJointDesignModuleChanged:
                case SteelElementChangeType.kJointDesignParameterChanged:    
                case SteelElementChangeType.kJointDesignEffortsChanged:
                case SteelElementChangeType.kCreateJoint:
                case SteelElementChangeType.kCreateCustomJoint:
                case SteelElementChangeType.kJointTypeOrInputChanged:
                case SteelElementChangeType.kCustomJointTypeOrInputChanged:                
                    result = ci.Execute(_doc);
                    break;
                default:
                    SCAssert.Assert(false, "Revit model extension error: unhandled Rvt change case - unknown change type");
                    break;
            }

            if (failureId != null)
            {
                RvtExtWarnings.PostWarning(_doc, guid, failureId);
            }
            return result;
        }

        /// <summary>
        /// Sends a change to the collector of the document's attachments, where RegisterChange
        /// either runs it at once or queues it. Without attachments the change is ignored.
        /// </summary>
        internal static void RegisterOrApplyJointDlgChange(Document doc, ChangeInfo_BasicChange ci)
        {
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
            if (sad != null)
            {
                sad.RevitChanges.RegisterChange(ci);
            }
        }

        /// <summary>
        /// Empties the queue, the merge index, the trick transforms, the trick parameter values and
        /// the calculating ids. The objects are not disposed, and cache transforms already
        /// requested are not reverted.
        /// </summary>
        internal void ClearChanges()
        {
            _changes.Clear();
            _mapObjMergeChanges.Clear();
            _uiTrickTransforms.Clear();
            _uiTrickParamValues.Clear();

            _calculatingIds.Clear();
        }

        internal bool Any()
        {
            return _changes.Any();
        }

        /// <summary>
        /// Create new ChangesFromRvt (as IAStask)
        /// </summary>
        internal IASTask GetTask()
        {
            // Returns null when nothing is queued. Otherwise the copy shares its change objects
            // with this collector and gets a fresh Id.
            IASTask result = null;
            if (Any())
            {
                result = new ChangesFromRvt(this);
                result.Id = Guid.NewGuid();
            }
            return result;
        }

        #region OVERRIDES
        /// <summary>
        /// Byte layout: 16-byte Id, int change count, then for each change an int type followed by
        /// that change's own SaveTo data. Next come an int closure length and the closure bytes, an
        /// int byte length and the UTF-16 default material name, and an int material id. When
        /// _assoc is set, its count follows, then each entry as a 16-byte Guid and an int Revit id.
        /// </summary>
        public override byte[] BinaryData
        {
            get
            {
                // id, count of changes, change type, change data, closure, default material, associations
                int nSize = 20 + _changes.Count * 50 + 8;
                if (Closure != null)
                {
                    nSize += (4 + Closure.Length);
                }
                if (_assoc != null)
                {
                    nSize += (4 + _assoc.Count * (16 + 4));
                }
                MemoryStream oMemoryStream = new MemoryStream(nSize);
                oMemoryStream.Write(Id.ToByteArray(), 0, 16);
                oMemoryStream.Write(BitConverter.GetBytes(_changes.Count), 0, 4);
                foreach (var change in _changes)
                {
                    oMemoryStream.Write(BitConverter.GetBytes((int)change.ChangeType), 0, 4);
                    change.SaveTo(oMemoryStream);
                }

                int nClosureSize = 0;
                if (Closure != null)
                {
                    nClosureSize = Closure.Length;
                }
                oMemoryStream.Write(BitConverter.GetBytes(nClosureSize), 0, 4);
                if (Closure != null)
                {
                    oMemoryStream.Write(Closure, 0, nClosureSize);
                }
                byte[] materialNameBytes = Encoding.Unicode.GetBytes(DefaultSteelMaterial);
                oMemoryStream.Write(BitConverter.GetBytes(materialNameBytes.Length), 0, 4);
                oMemoryStream.Write(materialNameBytes, 0, materialNameBytes.Length);
                oMemoryStream.Write(BitConverter.GetBytes(DefaultSteelMaterialId.IntegerValue), 0, 4);
                int assocCount = 0;
                if (_assoc != null)
                {
                    assocCount = _assoc.Count;
                    oMemoryStream.Write(BitConverter.GetBytes(assocCount), 0, 4);
                    foreach (var pair in _assoc)
                    {
                        oMemoryStream.Write(pair.Key.ToByteArray(), 0, 16);
                        oMemoryStream.Write(BitConverter.GetBytes(pair.Value.IntegerValue), 0, 4);
                    }
                }
                // GetBuffer returns the stream's internal array, which can be longer than the
                // bytes written. The setter reads by the counts stored inside, so extra trailing
                // bytes are never reached.
                return oMemoryStream.GetBuffer();
            }
            set
            {
                // Reads the fields in the same order the getter writes them, advancing nOffset
                // past each one. A null array leaves the task unchanged.
                if (value != null)
                {
                    int nOffset = 0;
                    byte[] idBytes = new byte[16];
                    Array.Copy(value, nOffset, idBytes, 0, 16);
                    nOffset += 16;
                    Id = new Guid(idBytes);
                    int nCount = BitConverter.ToInt32(value, nOffset);
                    nOffset += 4;
                    _changes = new List<ChangeInfo_BasicChange>();
                    for (int i = 0; i < nCount; ++i)
                    {
                        SteelElementChangeType ChangeType = (SteelElementChangeType)BitConverter.ToInt32(value, nOffset);
                        nOffset += 4;
                        // Each change is rebuilt by type through the factory, reads its own data
                        // while moving nOffset forward, and is re-registered without undo data so
                        // that the merge index is rebuilt.
                        var ci = ChangeInfoFactory.Create(ChangeType);
                        ci.SetFrom(value, ref nOffset);
                        RegisterChangeInternal(ci, null);
                    }
                    int nClosureSize = BitConverter.ToInt32(value, nOffset);
                    nOffset += 4;
                    // A zero length leaves Closure as it was.
                    if (nClosureSize > 0)
                    {
                        byte[] closure = new byte[nClosureSize];
                        System.Buffer.BlockCopy(value, nOffset, closure, 0, nClosureSize);
                        nOffset += nClosureSize;
                        Closure = closure;
                    }
                    int materialNamesLength = BitConverter.ToInt32(value, nOffset);
                    nOffset += 4;
                    DefaultSteelMaterial = Encoding.Unicode.GetString(value, nOffset, materialNamesLength);
                    nOffset += materialNamesLength;
                    DefaultSteelMaterialId = new Autodesk.Revit.DB.ElementId(BitConverter.ToInt32(value, nOffset));
                    nOffset += 4;
                    int assocCount = BitConverter.ToInt32(value, nOffset);
                    nOffset += 4;
                    // _assoc is replaced only when at least one pair is stored.
                    if (assocCount > 0)
                    {
                        _assoc = new Dictionary<Guid, Autodesk.Revit.DB.ElementId>();
                        for (int i = 0; i < assocCount; ++i)
                        {
                            byte[] key = new byte[16];
                            Array.Copy(value, nOffset, key, 0, 16);
                            nOffset += 16;
                            Guid gkey = new Guid(key);
                            int nValue = BitConverter.ToInt32(value, nOffset);
                            nOffset += 4;
                            _assoc.Add(gkey, new Autodesk.Revit.DB.ElementId(nValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by Execute and ExecuteSync to the opposite of bPropagateChanges, and passed to
        /// TransformByImpl for every transform change.
        /// </summary>
        private bool AllowJointTransform { get; set; }

        /// <summary>
        /// The live list, not a copy.
        /// </summary>
        internal List<ChangeInfo_BasicChange> Changes
        {
            get { return _changes; }
        }

        public override Document Doc
        {
            get { return _doc; }
        }

        /// <summary>
        /// Copy of Rvt and Ext associations, needed for progressive sync
        /// </summary>
        Dictionary<Guid, ElementId> _assoc;
        /// <summary>
        /// Filled by BuildTaskData or by the BinaryData setter; null until then.
        /// </summary>
        internal Dictionary<Guid, ElementId> RvtExtAssoc
        {
            get { return _assoc; }
        }
        #endregion
        
        #region IASTask

        public override string Description
        {
            // With one runtime change class throughout, uses the first change's own Description.
            // With mixed classes, uses the shared mixed-changes text. With no changes, uses the
            // no-changes text. Classes are compared by CLR type, not by ChangeType.
            get
            {
                string result;
                if (_changes.Count > 0)
                {
                    bool bMixedType = false;
                    Type firstType = _changes.First().GetType();
                    ChangeInfo_BasicChange otherType = null;
                    foreach (var change in _changes)
                    {
                        if (!bMixedType && change.GetType() != firstType)
                        {
                            bMixedType = true;
                            otherType = change;
                            break;
                        }
                    }

                    if (bMixedType)
                    {
                        result = string.Format(Properties.Resources.ChangeInfo_MixedChanges);
                    }
                    else
                    {
                        result = _changes.First().Description;
                    }
                }
                else
                {
                    result = Properties.Resources.ChangeInfo_NoChanges;
                }
                return result;
            }
        }

        public override string AdditionalInfo
        {
            // Formats the total number of target ids across all changes. For example, changes with
            // 1 and 3 targets give 4. An empty queue gives an empty string.
            get
            {
                string result = "";

                if (_changes.Count > 0)
                {
                    bool bMixedType = false;
                    int nElements = 0;
                    Type firstType = _changes.First().GetType();
                    ChangeInfo_BasicChange otherType = null;
                    foreach (var change in _changes)
                    {
                        if (!bMixedType && change.GetType() != firstType)
                        {
                            bMixedType = true;
                            otherType = change;
                        }
                        nElements += change.TargetSteelElementIds.Count;
                    }

                    result = string.Format(Properties.Resources.ChangeInfo_NumberOfElements, nElements);
                }
                return result;
            }
        }

        /// <summary>
        /// Execute changes and, if requested, generate results so AS side can update.
        /// </summary>
        /// <param name="bPropagateChanges">'True' if results are to be generated</param>
        /// <returns>'True' if successful</returns>
        public override bool ExecuteSync(bool bPropagateChanges)
        {
            // Runs every queued change, then base.Execute, all inside one fabrication transaction
            // that commits afterwards. A mirror transform forces propagation, which also turns off
            // AllowJointTransform. Results of individual changes are ignored; only base.Execute
            // decides the return value. With no document nothing runs and true is returned.
            bool bResult = true;

            if (!bPropagateChanges && HasMirrorTransformChange)
            {
                bPropagateChanges = true;
            }

            AllowJointTransform = !bPropagateChanges;
            if (_doc != null)
            {
                using (var trans = new FabricationOnlyTransaction(_doc, false, true, bPropagateChanges))
                {
                    foreach (var change in _changes)
                    {
                        ExecuteChange(change);
                    }
                    bResult = base.Execute(bPropagateChanges) && bResult;

                    trans.Commit();
                }
            }
            return bResult;
        }
        
        /// <summary>
        /// Execute changes and, if requested, generate results so AS side can update.
        /// </summary>
        /// <param name="bPropagateChanges">'True' if results are to be generated</param>
        /// <returns>'True' if successful</returns>
        public override bool Execute(bool bPropagateChanges)
        {
            // Same change loop as ExecuteSync, but the transaction is created with this task, and
            // base.Execute runs after the commit, outside the transaction. In the out-of-process
            // delayed-calculation mode no change is applied, but base.Execute still runs.
            bool bResult = true;

            if (SteelDwgSettingsManager.Instance.UsingOutOfProcessMechanismForDelayedCalculation)
            {
                SCAssert.Assert(false, "Revit model extension error: we should not get here anymore!");
            }
            else
            {
                if (!bPropagateChanges && HasMirrorTransformChange)
                {
                    bPropagateChanges = true;
                }

                AllowJointTransform = !bPropagateChanges;

                using (var trans = new FabricationOnlyTransaction(_doc, this, bPropagateChanges))
                {                    
                    foreach (var change in _changes)
                    {
                        ExecuteChange(change);
                    }
                    trans.Commit();
                }
            }
            
            bResult = base.Execute(bPropagateChanges) && bResult;

            return bResult;
        }

        public override ISet<Guid> GetAffectedByUITrickElementIds()
        {
            // A new set with the uids that currently have trick transforms.
            return _uiTrickTransforms.Keys.ToHashSet();
        }

        public override string GetInfo()
        {
            // Appends the change types to the base text. After the eleventh type it adds " and
            // others" and stops, so at most eleven types are listed.
            string result = base.GetInfo();
            if (result == null)
            {
                result = "";
            }
            result += ", Change(s): ";
            if (_changes == null || _changes.Any() == false)
            {
                result += "None";
            }
            else
            {
                int i = 0;
                foreach (var change in _changes)
                {
                    result += string.Format(" {0}", change.ChangeType);
                    i++;
                    if (i > 10)
                    {
                        result += " and others";
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when any queued transform has a negative determinant, which means it reflects. For
        /// example, a transform whose BasisX is (-1,0,0) with unit Y and Z has determinant -1.
        /// </summary>
        bool HasMirrorTransformChange
        {
            get
            {
                bool bMirrorTransformChange = false;
                foreach (var change in _changes)
                {
                    var ci = change as ChangeInfo_Transform;
                    if (ci != null && ci.Transform.Determinant < 0.0)
                    {
                        bMirrorTransformChange = true;
                        break;
                    }
                }
                return bMirrorTransformChange;
            }
        }

        /// <summary>
        /// Each change reports its affected elements into one RegenClosure, and its basic closure
        /// is always returned. Unless bBasicClosureOnly is set, the support elements are added too
        /// and also stored in Support. Without attachments the result is empty.
        /// </summary>
        public override HashSet<Guid> BuildClosure(bool bBasicClosureOnly)
        {
            HashSet<Guid> closure = new HashSet<Guid>();
            SteelAttDocument attd = SteelModelManager.Instance.GetAttachments(_doc);
            if (attd != null)
            {
                var regenclosure = new RegenClosure(attd, true);
                if (_changes != null)
                {
                    foreach (var change in _changes)
                    {
                        change.ReportChanges(regenclosure);
                    }
                }
                var basicClosureSuggestion = regenclosure.getBasicRegenClosure();
                closure.UnionWith(basicClosureSuggestion);

                if (!bBasicClosureOnly)
                {
                    var closureSupport = regenclosure.getClosureSupport();
                    if (closureSupport != null)
                    {
                        Support = new HashSet<Guid>(closureSupport);
                        closure.UnionWith(closureSupport);
                    }
                }
            }
            return closure;
        }

        public override void BuildTaskData()
        {
            // Whether any delete is queued; only used to excuse an empty closure in the assertion
            // at the end.
            bool hasDeleteChange = false;
            if (_changes != null)
            {
                foreach (var change in _changes)
                {
                    hasDeleteChange = hasDeleteChange || change.ChangeType == SteelElementChangeType.kDelete;
                }
            }
            SteelAttDocument attd = SteelModelManager.Instance.GetAttachments(_doc);
            if (attd != null)
            {
                // Default material name and id are read before the closure is built, so BinaryData
                // stores the values current at that time.
                DefaultSteelMaterial = attd.DefProvider.DefaultMaterial;
                DefaultSteelMaterialId = attd.DefProvider.DefaultMaterialId;
            }
            var mergedClosures = BuildClosure(false);
            var opIncrement = new SteelModelChangesIncrement(mergedClosures);
            // The full closure, including support elements, is resolved into a change increment,
            // and its binary form becomes Closure.
            opIncrement.ResolveChanges(_doc, true);
            Closure = opIncrement.GetBinaryData();

            if (attd != null)
            {
                _assoc = new Dictionary<Guid, ElementId>();
                                    
                // Records Revit ids only for closure uids that map to a valid Revit element; any
                // other uid is left out of _assoc.
                foreach (Guid guid in mergedClosures)
                {
                    ElementId ElementId = attd.RevitLink.GetRevitId(guid);
                    if (ElementId != ElementId.InvalidElementId)
                    {
                        _assoc[guid] = ElementId;
                    }
                }
            }

            if (!hasDeleteChange)
            {
                SCAssert.Assert(Closure != null, "Revit model extension error: Why do we have an empty closure?!");
            }
        }

        /// <summary>
        /// Disposes the trick transforms, the trick parameter values and the change objects. After
        /// the first call all fields are null, and later calls only reach the base. The copy
        /// constructor shares these objects, so disposing either instance also disposes them for
        /// the other.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose of managed state (managed objects).
                    if (_uiTrickTransforms != null)
                    {
                        foreach (var dummy in _uiTrickTransforms.Values)
                        {
                            dummy._transform.Dispose();
                            dummy._transform = null;
                        }
                    }

                    if (_uiTrickParamValues != null)
                    {
                        foreach (Dictionary<int, ParameterValue> dummyDict in _uiTrickParamValues.Values)
                        {
                            if (dummyDict != null)
                            {
                                foreach (var dummyPV in dummyDict.Values)
                                {
                                    dummyPV.Dispose();
                                }
                            }
                        }
                    }

                    if (_changes != null)
                    {
                        foreach (var ci in _changes)
                        {
                            ci.Dispose();
                        }
                    }
                }
                _changes = null;
                _mapObjMergeChanges = null;
                _uiTrickTransforms = null;
                _uiTrickParamValues = null;
                _calculatingIds = null;
                _assoc = null;
                _doc = null;
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion

        internal static IJointUINotifications CodeCheckUI = null;

        /// <summary>
        /// Get Rvt ids of the main elements affected by UI trick transforms
        /// </summary>
        internal HashSet<Autodesk.Revit.DB.ElementId> GetTrickedIds()
        {
            // Maps each tricked uid to its main element and then to a Revit id. Subelements of the
            // same main element collapse into one id, and uids with no valid Revit id are skipped.
            var result = new HashSet<ElementId>();
            SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
            if (sad != null)
            {
                foreach (var uid in _uiTrickTransforms.Keys)
                {
                    var mainUID = sad.SubelementsInfo.GetMainElement(uid);
                    var rvtid = sad.RevitLink.GetRevitId(mainUID);
                    if (rvtid != ElementId.InvalidElementId)
                    {
                        result.Add(rvtid);
                    }
                }
            }
            return result;            
        }

        internal void StoreCalculatingRvtIds(HashSet<Guid> uids)
        {
            // Replaces the calculating set with the Revit ids of the main elements of the given
            // uids. Without a document or attachments the previous set stays unchanged.
            if (_doc != null)
            {
                SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
                if (sad != null)
                {
                    _calculatingIds.Clear();
                    foreach (var auid in uids)
                    {
                        var mainUID = sad.SubelementsInfo.GetMainElement(auid);
                        var rvtId = sad.RevitLink.GetRevitId(mainUID);
                        if (rvtId != ElementId.InvalidElementId)
                        {
                            _calculatingIds.Add(rvtId);
                        }
                    }
                }
            }
        }

        internal void RemoveCalculatingRvtIds()
        {
            _calculatingIds.Clear();
        }

        /// <summary>
        /// Returns the live set, so a later StoreCalculatingRvtIds or RemoveCalculatingRvtIds
        /// changes what callers hold.
        /// </summary>
        internal HashSet<Autodesk.Revit.DB.ElementId> GetCalculatingRvtIds()
        {
            return _calculatingIds;
        }

        internal bool ElementHasPendingChanges(ElementId elemId)
        {
            // Maps the Revit id to its steel uid and reports whether any queued change targets it.
            // Returns false when the document has no attachments or Revit link.
            bool result = false;

            var sad = SteelModelManager.Instance.GetAttachments(_doc);
            if (sad == null)
            {
                return result;
            }
            
            var rvtExt = sad.RevitLink;
            if (rvtExt == null)
            {
                return result;
            }

            foreach (var change in _changes)
            {
                var targetExtUid = rvtExt.GetExtUniqueId(elemId);
                if (change.TargetSteelElementIds.Contains(targetExtUid))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the Rvt ids of the elements in the basic closure as calculating elements and returns them
        /// </summary>
        internal HashSet<Autodesk.Revit.DB.ElementId> SetupCalculatingElements()
        {
            // Uses only the basic closure. The returned set is the live calculating set, not a
            // copy.
            HashSet<ElementId> result = new HashSet<ElementId>();

            var uids = BuildClosure(true); 
            if (uids != null)
            {
                StoreCalculatingRvtIds(uids);
            }
            result = GetCalculatingRvtIds();
            return result;
        }
    }
}
