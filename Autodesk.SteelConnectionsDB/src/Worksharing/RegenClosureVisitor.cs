/*
 * Works out, for one changed steel model object and the reason it changed, which related objects
 * must be regenerated next and with what reason. VisitorBase dispatches to the visit_ override for
 * the object's type. Each override compares the incoming reason _regenReason with the flags
 * already recorded in _regenInfo._reason, in a fixed order: erased, then hard change, then the
 * feature or notify level, then support. It returns early when that level was already handled.
 * Otherwise it queues dependents through AddNewlyChangedItem or AddSupportItem and ORs the handled
 * flags into _regenInfo._reason. The utility region turns drivers, driven connection means,
 * joints, features and bolt holes into Guids through the document's link table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Connection;

namespace Autodesk.SteelConnectionsDB.Worksharing
{
    /// <summary>
    /// One instance serves one visited object. The constructor binds the incoming reason and the
    /// RegenInfo record for that object, and all queued items go into structures the caller owns.
    /// </summary>
    class RegenClosureVisitor : VisitorBase
    {
        /// <summary>
        /// Supplies RevitLink. GetUids uses it to map drawing handles to Guids, and the bolt and
        /// weld visits pass it to HelperMethods.GetConnectedObjects.
        /// </summary>
        SteelAttDocument _att;
        /// <summary>
        /// Bit-flag reason this visit was triggered with. Every branch tests a single flag with
        /// &amp;, so a combined value takes the first branch whose flag it carries.
        /// </summary>
        RegenInfo.eRegenReason _regenReason;
        /// <summary>
        /// Record for the visited object. Its _reason flags list the levels already propagated and
        /// drive every early return. AddChild receives each queued item with the reason of that one
        /// call.
        /// </summary>
        RegenInfo _regenInfo;
        /// <summary>
        /// Caller-owned output of items to process next, keyed by Guid. Entries are OR-merged, so
        /// an object reached along several paths ends up with the union of its reasons.
        /// </summary>
        Dictionary<Guid, RegenInfo.eRegenReason> _newItems2Process;
        /// <summary>
        /// Tested only for null in this class. Support requests themselves go into
        /// _newItems2Process with kSupport through AddSupportItem, so a null set only turns off the
        /// optional support fan-out.
        /// </summary>
        HashSet<Guid> _supportItems;
        private bool ShouldBuildSupport { get { return null != _supportItems; } }

        /// <summary>
        /// Stores references, so every visit writes directly into the caller's dictionary and
        /// RegenInfo rather than into copies.
        /// </summary>
        public RegenClosureVisitor(SteelAttDocument att, RegenInfo.eRegenReason rr, RegenInfo regenInfo, Dictionary<Guid, RegenInfo.eRegenReason> newItems2Process, HashSet<Guid> supportItems)
        {
            _att = att;
            _regenReason = rr;
            _regenInfo = regenInfo;
            _newItems2Process = newItems2Process;
            _supportItems = supportItems;
        }

        /// <summary>
        /// Handles a joint object. Erase and hard change queue the same dependents: driven means
        /// and joints as kErased, and drivers as kHardFeatureChanged. The two differ only in how
        /// the joint's own driver is queued, erased or notified. Example: an incoming kHardChange
        /// while _regenInfo._reason holds only kSupport passes both erase checks and the
        /// recorded-hard-change check. It queues the dependents and ORs in kHardChange, so a later
        /// notify or support visit stops at the recorded-hard-change check.
        /// </summary>
        public override void visit_AutoConstructionObject(AutoConstructionObject obj)
        {
            // A null object only trips the assertion. The method then returns without queuing
            // anything or touching _regenInfo.
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // Tested before the incoming reason, so once an erase is recorded even a second
            // incoming erase queues nothing.
            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all driven objects to be destroyed
                var driven = GetAllDriven(obj);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }

                // Request all drivers objects to be notified
                var drivers = GetAllDrivers(obj);
                foreach (Guid uid in drivers)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardFeatureChanged);
                }

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all driven objects to be destroyed
                var driven = GetAllDriven(obj);
                foreach (Guid uid in driven)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }

                // Request all drivers objects to be notified
                var drivers = GetAllDrivers(obj);
                foreach (Guid uid in drivers)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardFeatureChanged);
                }

                AddDriverJointAsNotify(obj);
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenInfo._reason) != 0)
            {
                return;
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
            {
                // Only the joint's driver is notified unconditionally. Driven items and drivers
                // get support entries, and only when a support set was passed.
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Request all hole features to be destroyed - this implies that we must now Notify them.
                    var driven = GetAllDriven(obj);
                    // Here driven items and drivers both receive only kSupport, whereas the
                    // branches above erase driven items and hard-feature-change drivers.
                    foreach (Guid uid in driven)
                    {
                        AddSupportItem(uid);
                    }

                    // Request all drivers objects to be notified
                    var drivers = GetAllDrivers(obj);
                    foreach (Guid uid in drivers)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                // Request all hole features to be destroyed - this implies that we must now Notify them.
                var driven = GetAllDriven(obj);
                foreach (Guid uid in driven)
                {
                    AddSupportItem(uid);
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                // Reached when the incoming reason carries none of the flags tested above. Nothing
                // is queued and no flag is recorded.
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Handles an external connection element. It consults only the joints it drives, all of
        /// them regardless of UpdateWhenDriverFeatChanged, and the joint that drives it. Features,
        /// bolts and welds are not read. Its middle level is kHardFeatureChanged, where the joint
        /// visit tests kNotify.
        /// </summary>
        public override void visit_ExternalConElement(ExternalConElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all driven joints to be destroyed
                HashSet<Guid> aset = new HashSet<Guid>();
                // Copying into a HashSet drops a joint listed twice among the driven objects, so
                // AddChild is called once per joint.
                aset.UnionWith(GetDrivenJoints(obj, false));

                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }
                AddDriverJointAsErase(obj);
                // ORs an explicit flag set instead of kAll, and kNotify is not in it. A later
                // notify visit still returns, because it reaches the kErased test at the top
                // first.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return; // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all driven joints to be notified
                HashSet<Guid> aset = new HashSet<Guid>();
                aset.UnionWith(GetDrivenJoints(obj, false));

                foreach (Guid uid in aset)
                {
                    // Driven joints get a hard change here, not the erase used in the branch
                    // above, so they are rebuilt rather than removed.
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenReason) != 0)
            {
                // The driver joint is notified whether or not support is on. The driven joints
                // receive only support entries, and only when ShouldBuildSupport is true.
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Request all driven joints to be destroyed - this implies that we must now Notify them.
                    HashSet<Guid> aset = new HashSet<Guid>();
                    aset.UnionWith(GetDrivenJoints(obj, false));

                    foreach (Guid uid in aset)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                // A support-level visit here only records the flag. No dependents are queued,
                // unlike the support branch for atomic elements.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Handles a basic element such as a plate or beam. It fans out to four kinds of
        /// dependents: its features, bolt means and weld means from driven connections, and driven
        /// joints. The reason each kind gets depends on the incoming level, so the branches are not
        /// symmetric. Erase removes features and joints but only hard-changes bolts and welds.
        /// </summary>
        public override void visit_AtomicElement(AtomicElement obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all holes to be destroyed
                HashSet<Guid> aset = new HashSet<Guid>();
                // Features and joints share one set, so an id found in both lists is queued as
                // kErased only once.
                aset.UnionWith(GetFeatures(obj));
                aset.UnionWith(GetDrivenJoints(obj, false));

                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }

                // Request all welds/bolts to be notified
                HashSet<Guid> hc = new HashSet<Guid>();
                // Bolts and welds are collected separately because they get kHardChange, not
                // kErased. An id in both sets would be queued under both reasons and OR-merged.
                hc.UnionWith(GetDrivenBolts(obj));
                hc.UnionWith(GetDrivenWelds(obj));

                foreach (Guid uid in hc)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return; // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all holes and bolts to be notified
                HashSet<Guid> aset = new HashSet<Guid>();
                // Every driven joint is hard-changed here, whether or not it sets
                // UpdateWhenDriverFeatChanged. Only the feature-changed branch below makes that
                // distinction.
                aset.UnionWith(GetFeatures(obj));
                aset.UnionWith(GetDrivenBolts(obj));
                aset.UnionWith(GetDrivenJoints(obj, false));
                
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                // Welds get only a support entry on a hard change, while bolts above get a full
                // kHardChange.
                if (ShouldBuildSupport)
                {
                    var welds = GetDrivenWelds(obj);
                    foreach (Guid uid in welds)
                    {
                        AddSupportItem(uid);
                    }
                }

                // Records the weak and hard feature flags along with hard change. Every feature or
                // notify level is then marked handled for this object.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenReason) != 0)
            {
                // Request all holes AND BOLTS to be notified
                HashSet<Guid> aset = new HashSet<Guid>();
                aset.UnionWith(GetFeatures(obj));

                aset.UnionWith(GetDrivenBolts(obj));

                // Strong joints are the user-defined ones with UpdateWhenDriverFeatChanged set.
                // Only these are hard-changed when a feature of the element changes.
                var strong = GetDrivenJoints(obj, true);
                aset.UnionWith(strong);
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Example: driven joints A (user-defined, flag set) and B (flag clear or not
                    // user-defined) give strong = {A} and weak = {A, B}. A is hard-changed above,
                    // and B, from the difference {B}, gets only a support entry.
                    var weak = GetDrivenJoints(obj, false);

                    HashSet<Guid> aset2 = new HashSet<Guid>();
                    aset2.UnionWith(weak);
                    aset2.ExceptWith(strong);

                    // Request all hole features to be destroyed - this implies that we must now Notify them.
                    foreach (Guid uid in aset2)
                    {
                        AddSupportItem(uid);
                    }

                    // Also welds and bolts,
                    var welds = GetDrivenWelds(obj);
                    foreach (Guid uid in welds)
                    {
                        AddSupportItem(uid);
                    }
                }

                // kWeakFeatureChanged is not recorded here, so a later weak-feature visit is not
                // stopped by this flag. It returns at the recorded kHardFeatureChanged check
                // instead.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                // We were supposed to be pre-filtered by the model server return
                SCAssert.Assert((RegenInfo.eRegenReason.kWeakFeatureChanged & _regenInfo._reason) == 0, "We are wasting time here");

                // Weak feature change and plain notify share one branch and record the same flags.
                // Nothing is hard-changed, and only the driver joint gets a direct notify.
                if ((RegenInfo.eRegenReason.kWeakFeatureChanged & _regenReason) != 0 || (RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
                {
                    AddDriverJointAsNotify(obj);

                    if (ShouldBuildSupport)
                    {
                        // Request all hole features to be destroyed - this implies that we must now Notify them.
                        HashSet<Guid> aset = new HashSet<Guid>();
                        // With support on, every dependent kind gets a support entry: features,
                        // bolts, all driven joints and welds. They are merged into one set so each
                        // id appears once.
                        aset.UnionWith(GetFeatures(obj));
                        aset.UnionWith(GetDrivenBolts(obj));
                        aset.UnionWith(GetDrivenJoints(obj, false));
                        aset.UnionWith(GetDrivenWelds(obj));
                        foreach (Guid uid in aset)
                        {
                            AddSupportItem(uid);
                        }
                    }

                    _regenInfo._reason |= (RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
                }
                else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
                {
                    return;     // We don't care anymore.
                }
                else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
                {
                    // Request all hole features to be destroyed - this implies that we must now Notify them.
                    HashSet<Guid> aset = new HashSet<Guid>();
                    // At support level only features get support entries. Bolts, joints and welds
                    // are left out.
                    aset.UnionWith(GetFeatures(obj));
                    
                    foreach (Guid uid in aset)
                    {
                        AddSupportItem(uid);
                    }
                    _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
                }
                else
                {
                    SCAssert.Assert(false, "Unknown / unhandled regen reason");
                }
            }
        }

        /// <summary>
        /// Follows the same ladder as visit_AtomicElement but consults only the joints the point
        /// drives, split into strong and weak in the feature-changed branch. Features, bolts and
        /// welds are not read here.
        /// </summary>
        public override void visit_UserDefinedPoint(UserDefinedPoint obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all driven joints to be destroyed
                HashSet<Guid> aset = new HashSet<Guid>();
                // Every driven joint is erased, with or without UpdateWhenDriverFeatChanged. The
                // HashSet keeps one AddChild call per joint.
                aset.UnionWith(GetDrivenJoints(obj, false));
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }

                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all driven joints to be notified
                HashSet<Guid> aset = new HashSet<Guid>();
                aset.UnionWith(GetDrivenJoints(obj, false));
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }

                AddDriverJointAsNotify(obj);
                // Records every feature and notify flag along with hard change, the same set
                // visit_AtomicElement records on a hard change.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenReason) != 0)
            {
                // Request all driven joints to be notified
                HashSet<Guid> aset = new HashSet<Guid>();
                // Only joints with UpdateWhenDriverFeatChanged set are hard-changed when this
                // point's features change. The other joints are left to the support fan-out below.
                var strong = GetDrivenJoints(obj, true);
                aset.UnionWith(strong);
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }

                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Example: driven joints {P, Q} with only P flagged give strong = {P} and
                    // aset2 = {Q}. P is hard-changed and Q gets a support entry, and only when
                    // support is on.
                    var weak = GetDrivenJoints(obj, false);

                    HashSet<Guid> aset2 = new HashSet<Guid>();
                    aset2.UnionWith(weak);
                    aset2.ExceptWith(strong);

                    foreach (Guid uid in aset2)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                // We were supposed to be pre-filtered by the model server return
                SCAssert.Assert((RegenInfo.eRegenReason.kWeakFeatureChanged & _regenInfo._reason) == 0, "We are wasting time here");

                // Weak feature change and notify share one branch, as in visit_AtomicElement. Here
                // the support entries cover only the driven joints.
                if ((RegenInfo.eRegenReason.kWeakFeatureChanged & _regenReason) != 0 || (RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
                {
                    AddDriverJointAsNotify(obj);

                    if (ShouldBuildSupport)
                    {
                        HashSet<Guid> aset = new HashSet<Guid>();
                        aset.UnionWith(GetDrivenJoints(obj, false));

                        foreach (Guid uid in aset)
                        {
                            AddSupportItem(uid);
                        }
                    }

                    _regenInfo._reason |= (RegenInfo.eRegenReason.kWeakFeatureChanged | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
                }
                else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
                {
                    return;     // We don't care anymore.
                }
                else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
                {
                    // A support-level visit only records the flag. No joints are queued.
                    _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
                }
                else
                {
                    SCAssert.Assert(false, "Unknown / unhandled regen reason");
                }
            }
        }

        /// <summary>
        /// Propagates the reason to the plate's fold relations and then hands the plate on to
        /// visit_Plate. The early returns skip visit_Plate as well. This method records no flag in
        /// _regenInfo._reason itself, so any flag for this visit is left to visit_Plate. A reason
        /// that matches none of the branches queues nothing here and still reaches visit_Plate,
        /// with no assertion.
        /// </summary>
        public override void visit_FoldedPlate(FoldedPlate obj)
        {
            HashSet<Guid> aset = new HashSet<Guid>();
            {
                // The fold relations are read before any flag check, so they are fetched even when
                // the method returns early.
                PlateFoldRelation[] fr = obj.GetAllFoldRelations();
                aset.UnionWith(fr.Select(x => x.GetUniqueId()));
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // Children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all folded plate relations to be destroyed
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }
            }
            else if ( (RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all folded plate relations to be notified
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenInfo._reason) != 0 ||
                       (RegenInfo.eRegenReason.kWeakFeatureChanged & _regenInfo._reason) != 0 ||
                       (RegenInfo.eRegenReason.kNotify & _regenInfo._reason) != 0 )
            {
                return;     // They have already been notified
            }
            else if ((RegenInfo.eRegenReason.kHardFeatureChanged & _regenReason) != 0 ||
                       (RegenInfo.eRegenReason.kWeakFeatureChanged & _regenReason) != 0 || 
                       (RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
            {
                // Relations always get kNotify here, whichever of the three feature or notify
                // reasons came in.
                foreach (Guid uid in aset)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kNotify);
                }
            }

            // Chain of responsibility.
            visit_Plate(obj);
        }

        /// <summary>
        /// Forwards the change to the parent folded plate at the same level: erase as erase, hard
        /// change as hard change, notify as notify. visit_FoldedPlate queues relations in the other
        /// direction. The early returns on flags already in _regenInfo._reason are what stop a
        /// repeat visit with an equal or weaker reason from queuing again.
        /// </summary>
        public override void visit_PlateFoldRelation(PlateFoldRelation obj)
        {
            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                FoldedPlate pl = obj.FoldedPlateParent;
                AddNewlyChangedItem(pl.GetUniqueId(), RegenInfo.eRegenReason.kErased);
                // kNotify is not recorded on erase. A later notify visit still returns, because
                // the kErased test at the top comes first.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased  | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                FoldedPlate pl = obj.FoldedPlateParent;
                AddNewlyChangedItem(pl.GetUniqueId(), RegenInfo.eRegenReason.kHardChange);
                // kErased is not recorded, so a later incoming erase still passes the checks above
                // and forwards an erase to the parent.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
            {
                FoldedPlate pl = obj.FoldedPlateParent;
                AddNewlyChangedItem(pl.GetUniqueId(), RegenInfo.eRegenReason.kNotify);
                _regenInfo._reason |= (RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                // At support level nothing is forwarded to the parent plate. Only the flag is
                // recorded.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Bolt patterns propagate differently from other objects: on erase or hard change,
        /// connected objects only get a weak feature change, while bolt holes follow the incoming
        /// strength. On notify they get support entries only.
        /// </summary>
        public override void visit_ScrewBoltPattern(ScrewBoltPattern obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all the connected objects to be WeakFeatureChanged
                var welds = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                foreach (Guid uid in welds)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kWeakFeatureChanged);
                }

                // Request all bolt holes to be destroyed
                var bh = GetBoltHoles(obj);
                foreach (Guid uid in bh)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kErased);
                }

                AddDriverJointAsErase(obj);
                // kNotify is not set here. A later notify-only incoming reason returns at the
                // erased check above.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return; // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                // Request all the connected objects to be WeakFeatureChanged
                var cons = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                foreach (Guid uid in cons)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kWeakFeatureChanged);
                }

                // Request all bolt holes to be notified
                var bh = GetBoltHoles(obj);
                foreach (Guid uid in bh)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kHardChange);
                }

                AddDriverJointAsNotify(obj);
                // kErased is not recorded, so a later incoming erase still reaches the erase
                // branch and erases the bolt holes.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenInfo._reason) != 0)
            {
                return;     // The children are already accounted for
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenReason) != 0)
            {
                AddDriverJointAsNotify(obj);

                // With support on, connected objects and bolt holes get support entries instead of
                // a change. The driver joint above is notified either way.
                if (ShouldBuildSupport)
                {
                    var cons = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                    foreach (Guid uid in cons)
                    {
                        AddSupportItem(uid);
                    }

                    var bh = GetBoltHoles(obj);
                    foreach (Guid uid in bh)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Welds have no separate hard-change level. An incoming notify or hard change takes the
        /// same branch and records kHardChange, so the next notify or hard change for this object
        /// returns at the recorded-hard-change check.
        /// </summary>
        public override void visit_WeldPattern(WeldPattern obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // The children should be notified
                var connectedObjects = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                // On erase, the connected objects get only kNotify, not the weak feature change
                // the bolt pattern sends.
                foreach (Guid uid in connectedObjects)
                {
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kNotify);
                }
                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenReason) != 0 || (RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)    // If it is notified, make sure it is received as a change in the child also
            {
                // The driver joint is notified on both notify and hard change. Connected objects
                // get only support entries, and only when support is on.
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Notify all features so that they know that they need to build joint - driver or driven
                    var connectedObjects = HelperMethods.GetConnectedObjects(_att.RevitLink, obj);
                    foreach (Guid uid in connectedObjects)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                // A support-level visit only records the flag. No connected objects are queued.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Treats every object the connector drives as a weld means. Like visit_WeldPattern, it
        /// merges notify and hard change into one branch that records kHardChange.
        /// </summary>
        public override void visit_Connector(Connector obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }

            // GetDrivenWelds skips nulls and non-weld means, so the assertion checks that every
            // driven object was a weld connection. Example: 3 driven objects with one bolt
            // connection give 2 welds, and the assertion fires but execution continues.
            int nd = obj.NumberOfDrivenConObj;

            var welds = GetDrivenWelds(obj);
            SCAssert.Assert(nd == welds.Count(), "Wrong assumption about connector driven");

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                // Request all welds to be notified
                foreach (Guid uid in welds)
                {
                    // On erase, welds are notified, not erased. The driver joint is still queued
                    // as erased below.
                    AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kNotify);
                }
                AddDriverJointAsErase(obj);
                _regenInfo._reason |= RegenInfo.eRegenReason.kAll;
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }
            else if ((RegenInfo.eRegenReason.kNotify & _regenReason) != 0 || (RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                AddDriverJointAsNotify(obj);

                if (ShouldBuildSupport)
                {
                    // Notify all features so that they know that they need to build joint - driver or driven
                    foreach (Guid uid in welds)
                    {
                        AddSupportItem(uid);
                    }
                }

                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// Passes a change up to the feature's owner as kWeakFeatureChanged, where
        /// visit_FeatureObject passes kHardFeatureChanged. The owner therefore takes the
        /// weak-feature branch of its own visit.
        /// </summary>
        public override void visit_ConnectionHoleFeature(ConnectionHoleFeature obj) // Used in boxed girders
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // With no owner, the method returns before any flag check, so nothing is recorded in
            // _regenInfo._reason for this visit.
            FilerObject pl = obj.GetOwner();
            if (null == pl) // happens when dwg holes are fit to plate locks / openings
                return;

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                AddNewlyChangedItem(pl.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);
                AddDriverJointAsErase(obj);
                // Erase and hard change both record kNotify and kSupport. Since a recorded hard
                // change already stops every weaker visit, these extra flags only matter to code
                // that reads _reason elsewhere.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                AddNewlyChangedItem(pl.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);
                AddDriverJointAsNotify(obj);
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                // At support level the owner is not queued. Only the flag is recorded.
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }

        /// <summary>
        /// A generic feature: on erase or hard change its owner gets kHardFeatureChanged. If the
        /// owner is visited as an AtomicElement, that hard-changes the owner's features, bolts and
        /// strong joints and gives weaker joints and welds support entries. Erase also queues the
        /// feature's driver joint as erased.
        /// </summary>
        public override void visit_FeatureObject(FeatureObject obj)
        {
            if (null == obj)
            {
                SCAssert.Assert(false, "Invalid fabrication object in regeneration");
                return;
            }

            // An owner-less feature returns before the flag checks, so it neither queues nor
            // records anything.
            FilerObject owner = obj.GetOwner();
            if (null == owner) // happens when dwg holes are fit to plate locks / openings
                return;

            if ((RegenInfo.eRegenReason.kErased & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }

            if ((RegenInfo.eRegenReason.kErased & _regenReason) != 0)
            {
                AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);
                AddDriverJointAsErase(obj);
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenInfo._reason) != 0)
            {
                return;     // The child is already accounted for
            }
            else if ((RegenInfo.eRegenReason.kHardChange & _regenReason) != 0)
            {
                AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);
                AddDriverJointAsNotify(obj);
                _regenInfo._reason |= (RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport);
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenInfo._reason) != 0)
            {
                return;     // We don't care anymore.
            }
            else if ((RegenInfo.eRegenReason.kSupport & _regenReason) != 0)
            {
                _regenInfo._reason |= (RegenInfo.eRegenReason.kSupport);
            }
            else
            {
                SCAssert.Assert(false, "Unknown / unhandled regen reason");
            }
        }
        
        // --------------  Utility ---------------
        #region Utility

        private void AddDriverJointAs(ConstructionElement ce, RegenInfo.eRegenReason rr, bool bSupport)
        {
            PassiveConstructionObject pce = ce.DrivingPassiveConstructionObject;
            if (null != pce)
            {
                ConnectionConstructionObject ccd = pce as ConnectionConstructionObject;
                if (null != ccd)
                {
                    Connection cc = ccd.GetConnection();
                    if (null != cc)
                    {
                        // Only means 0 is read. The assertion reports a connection with a
                        // different count but does not stop the call.
                        SCAssert.Assert(1 == cc.getNumberOfMeans(), "What type of connection is this?");
                        var means = cc.getMeans(0);
                        if (null != means)
                        {
                            if (bSupport)
                            {
                                AddSupportItem(means.GetUniqueId());
                            }
                            else
                            {
                                AddNewlyChangedItem(means.GetUniqueId(), rr);
                            }
                        }
                    }
                }
                else
                {
                    // Let's try to update the the driver
                    if (bSupport)
                    {
                        AddSupportItem(pce.GetUniqueId());
                    }
                    else
                    {
                        AddNewlyChangedItem(pce.GetUniqueId(), rr);
                    }
                }
            }
        }

        private void AddDriverJointAsErase(ConstructionElement ce)
        {
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kErased, false);
        }

        private void AddDriverJointAsNotify(ConstructionElement ce)
        {
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kNotify, false);
        }

        /// <summary>
        /// Passes kUnset only to fill the rr argument, which AddDriverJointAs ignores when bSupport
        /// is true.
        /// </summary>
        private void AddDriverJointAsSupport(ConstructionElement ce)
        {
            AddDriverJointAs(ce, RegenInfo.eRegenReason.kUnset, true);
        }

        /// <summary>
        /// Records an item in two places. The dictionary OR-merges reasons across all visits, while
        /// _regenInfo gets this call's reason alone. Example: an id queued first with kNotify and
        /// then with kHardChange holds kNotify | kHardChange in the dictionary, and _regenInfo sees
        /// two AddChild calls, one per reason.
        /// </summary>
        private void AddNewlyChangedItem(Guid uid, RegenInfo.eRegenReason rr)
        {
            RegenInfo.eRegenReason oldRr;
            if (_newItems2Process.TryGetValue(uid, out oldRr))
            {
                oldRr |= rr;
            }
            else
            {
                oldRr = rr;
            }
            _newItems2Process[uid] = oldRr;

            _regenInfo.AddChild(uid, rr);
        }

        /// <summary>
        /// Does not touch _supportItems. A support request is an ordinary queued item whose reason
        /// is kSupport, merged like any other.
        /// </summary>
        private void AddSupportItem(Guid uid)
        {
            AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kSupport); // Items that are sent for report building.
        }

        /// <summary>
        /// Maps drawing object handles to the Guids used as keys in _newItems2Process through the
        /// link's external-id table. Handles without a mapping are dropped. For those, the
        /// assertion checks that the object, if it still resolves, has no unique id of its own
        /// either, so a mapped-looking object missing from the table is reported. Output keeps
        /// input order and duplicates.
        /// </summary>
        private IEnumerable<Guid> GetUids(IEnumerable<ObjectId> ids)
        {
            List<Guid> aGuidsList = new List<Guid>();
            foreach (ObjectId oid in ids)
            {
                string handle = oid.Handle;
                Guid uid = _att.RevitLink.GetExtUniqueId(handle);
                if (Guid.Empty == uid)
                {
                    FilerObject fo = FilerObject.GetFilerObjectByHandle(handle);
                    if (null != fo)
                    {
                        Guid uidAs = fo.GetUniqueId();
                        SCAssert.Assert(Guid.Empty == uidAs, "Missing association in AS handle-Guid dictionary");
                    }
                }
                else
                {
                    aGuidsList.Add(uid);
                }
            }

            return aGuidsList;
        }

        /// <summary>
        /// Reads the element's features with GetFeatures(false) and maps them through GetUids, so
        /// features with no link entry are left out. A null element gives an empty list.
        /// </summary>
        private IEnumerable<Guid> GetFeatures(AtomicElement atomi)
        {
            List<Guid> aResultsSet = new List<Guid>();
            if (null != atomi)
            {
                var features = atomi.GetFeatures(false);
                if (features.Any())
                {
                    aResultsSet.AddRange(GetUids(features));
                }
            }
            return aResultsSet;
        }

        /// <summary>
        /// Returns both kinds of driven object in one list. A connection object contributes its
        /// single means, a bolt or weld pattern, and an auto construction object contributes
        /// itself. Anything else only trips an assertion and is skipped. Null entries, connections
        /// without a Connection and null means are skipped silently.
        /// </summary>
        private IEnumerable<Guid> GetAllDriven(ActiveConstructionElement ace)
        {
            List<Guid> aResults = new List<Guid>();
            if (null != ace)
            {
                int nd = ace.NumberOfDrivenConObj;
                for (int i = 0; i < nd; i++)
                {
                    PassiveConstructionObject potentialCk = ace.GetDrivenConObj(i);
                    if (null != potentialCk)
                    {
                        ConnectionConstructionObject ccd = potentialCk as ConnectionConstructionObject;
                        if (null != ccd)
                        {
                            Connection cc = ccd.GetConnection();
                            if (null != cc)
                            {
                                SCAssert.Assert(1 == cc.getNumberOfMeans(), "What type of connection is this?");
                                var means = cc.getMeans(0);
                                if (null != means)
                                {
                                    // Ordering like this for now, since we work only with plates / joints/ bolts/ welds & assemblies.
                                    SCAssert.Assert((means is ScrewBoltPattern ||
                                                    means is WeldPattern), "Wrong assumption here?");
                                    {
                                        Guid uidAs = means.GetUniqueId();
                                        aResults.Add(uidAs);
                                    }
                                }
                            }
                        }
                        else
                        {
                            AutoConstructionObject acob = potentialCk as AutoConstructionObject;
                            if (null != acob)
                            {
                                Guid uidAs = acob.GetUniqueId();
                                aResults.Add(uidAs);
                            }
                            else
                            {
                                SCAssert.Assert(false, "Wrong assumption here? What type of object is this?");
                            }
                        }
                    }
                }
            }
            return aResults;
        }

        /// <summary>
        /// Reads the Drivers handles of a passive object and keeps those GetUids can map. A null
        /// object or an empty list gives an empty result.
        /// </summary>
        private IEnumerable<Guid> GetAllDrivers(PassiveConstructionObject pce)
        {
            List<Guid> aResultsSet = new List<Guid>();
            if (null != pce)
            {
                var drivers = pce.Drivers;
                if (drivers.Any())
                {
                    aResultsSet.AddRange(GetUids(drivers));
                }
            }
            return aResultsSet;
        }

        /// <summary>
        /// Same as GetAllDrivers but over Drivens. Overload resolution picks this or the
        /// ActiveConstructionElement version from the argument's static type, and the two read
        /// different data: Drivens handles here, driven construction objects there.
        /// </summary>
        private IEnumerable<Guid> GetAllDriven(PassiveConstructionObject pce)
        {
            List<Guid> aResultsSet = new List<Guid>();
            if (null != pce)
            {
                var drivens = pce.Drivens;
                if (drivens.Any())
                {
                    aResultsSet.AddRange(GetUids(drivens));
                }
            }
            return aResultsSet;
        }

        /// <summary>
        /// Same walk as GetAllDriven for active elements, but it keeps only ScrewBoltPattern means.
        /// Joints and weld means are dropped.
        /// </summary>
        private IEnumerable<Guid> GetDrivenBolts(ActiveConstructionElement ace)
        {
            List<Guid> aResults = new List<Guid>();
            if (null != ace)
            {
                int nd = ace.NumberOfDrivenConObj;
                for (int i = 0; i < nd; i++)
                {
                    PassiveConstructionObject potentialCk = ace.GetDrivenConObj(i);
                    if (null != potentialCk)
                    {
                        ConnectionConstructionObject ccd = potentialCk as ConnectionConstructionObject;
                        if (null != ccd)
                        {
                            Connection cc = ccd.GetConnection();
                            if (null != cc)
                            {
                                SCAssert.Assert(1 == cc.getNumberOfMeans(), "What type of connection is this?");
                                var means = cc.getMeans(0);
                                if (null != means)
                                {
                                    // Ordering like this for now, since we work only with plates / joints/ bolts/ welds & assemblies.
                                    SCAssert.Assert((means is ScrewBoltPattern ||
                                                    means is WeldPattern), "Wrong assumption here?");

                                    if (means is ScrewBoltPattern)
                                    {
                                        // They recognize themselves.
                                        Guid uidAs = means.GetUniqueId();
                                        aResults.Add(uidAs);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return aResults;
        }

        /// <summary>
        /// Same walk as GetDrivenBolts but keeps WeldPattern means. visit_Connector expects this
        /// count to equal NumberOfDrivenConObj.
        /// </summary>
        private IEnumerable<Guid> GetDrivenWelds(ActiveConstructionElement ace)
        {
            List<Guid> aResults = new List<Guid>();
            if (null != ace)
            {
                int nd = ace.NumberOfDrivenConObj;
                for (int i = 0; i < nd; i++)
                {
                    PassiveConstructionObject potentialCk = ace.GetDrivenConObj(i);
                    if (null != potentialCk)
                    {
                        ConnectionConstructionObject ccd = potentialCk as ConnectionConstructionObject;
                        if (null != ccd)
                        {
                            Connection cc = ccd.GetConnection();
                            if (null != cc)
                            {
                                SCAssert.Assert(1 == cc.getNumberOfMeans(), "What type of connection is this?");
                                var means = cc.getMeans(0);
                                if (null != means)
                                {
                                    // Ordering like this for now, since we work only with plates / joints/ bolts/ welds & assemblies.
                                    SCAssert.Assert((means is ScrewBoltPattern ||
                                                    means is WeldPattern), "Wrong assumption here?");

                                    if (means is WeldPattern)
                                    {
                                        // They recognize themselves.
                                        Guid uidAs = means.GetUniqueId();
                                        aResults.Add(uidAs);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return aResults;
        }

        /// <summary>
        /// Returns the auto construction objects the element drives, skipping connection objects.
        /// With the flag false, every such joint is returned. With it true, only
        /// UserAutoConstructionObject instances with UpdateWhenDriverFeatChanged set are returned.
        /// Example: J1 (user-defined, flag set), J2 (user-defined, flag clear) and J3 (not
        /// user-defined) give [J1, J2, J3] for false and [J1] for true.
        /// </summary>
        private IEnumerable<Guid> GetDrivenJoints(ActiveConstructionElement ace, bool bOnlyThoseThatCareAboutFeatures)
        {
            List<Guid> retSet = new List<Guid>();
            if (null != ace)
            {
                int nd = ace.NumberOfDrivenConObj;
                for (int i = 0; i < nd; i++)
                {
                    PassiveConstructionObject potentialCk = ace.GetDrivenConObj(i);
                    if (null != potentialCk)
                    {
                        AutoConstructionObject ccd = potentialCk as AutoConstructionObject;
                        if (null != ccd)
                        {
                            // Connection joints that don't have means and have this flag set to false let us not need to regenerate connection plates when features change
                            if (bOnlyThoseThatCareAboutFeatures)
                            {
                                var userDefinedCk = ccd as UserAutoConstructionObject;
                                if (null != userDefinedCk && userDefinedCk.UpdateWhenDriverFeatChanged)
                                {
                                    Guid uidAs = ccd.GetUniqueId();
                                    retSet.Add(uidAs);
                                }
                            }
                            else
                            {
                                Guid uidAs = ccd.GetUniqueId();
                                retSet.Add(uidAs);
                            }
                        }
                    }
                }
            }
            return retSet;
        }

        /// <summary>
        /// Walks two levels: each object driven by the bolt's Connection, then the Drivens handles
        /// of each of those, mapped to Guids. A bolt with no connection, or a connection driving
        /// nothing, gives an empty sequence.
        /// </summary>
        IEnumerable<Guid> GetBoltHoles(ScrewBoltPattern bolt)
        {
            IEnumerable<Guid> aBoltHoles = new List<Guid>();
            if (null != bolt)
            {
                Connection connection = bolt.GetConnection();
                if (null != connection)
                {
                    int drivenCount = connection.NumberOfDrivenConObj;
                    for (int i = 0; i < drivenCount; ++i)
                    {
                        PassiveConstructionObject drivenConObj = connection.GetDrivenConObj(i);
                        // GetAllDriven runs eagerly on every pass of the loop. Only the chained
                        // Enumerable.Union calls, with their duplicate removal, are deferred until
                        // the caller enumerates the result, which repeats that work on every
                        // enumeration.
                        aBoltHoles = aBoltHoles.Union(GetAllDriven(drivenConObj));
                    }
                }
            }

            return aBoltHoles;
        }
        #endregion
    }
}
