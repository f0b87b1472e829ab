/*
 * Decides whether a connection's dependency graph stays inside a known set of objects, so that the
 * connection can be turned into a custom template. The constructor builds that set from the
 * component ids, the removed ids and every object driven by an AutoConstructionObject among them,
 * and keeps the input ids apart. The visit methods then walk outward: an auto construction object
 * adds its driven objects to the set and visits each one, an atomic element visits its features
 * and its driven construction objects, and a feature visits its driving passive object.
 * HasValidDependecies starts true, only ever turns false, and once false every loop stops early.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Modelling;

namespace RvtDwgAddon
{
    class CustomTemplateCreationVisitor : VisitorBase
    {
        /// <summary>
        /// The connection itself; a user object with this id passes the check in
        /// visit_PassiveConstructionObject even when it is not in the component set.
        /// </summary>
        ObjectId _connId;
        HashSet<ObjectId> _componentIds;
        /// <summary>
        /// Inputs are kept apart because only the bolt and weld pattern checks accept them, while
        /// passive construction objects must be in _componentIds.
        /// </summary>
        HashSet<ObjectId> _inputIds;
        public bool HasValidDependecies { get; private set; }

        public CustomTemplateCreationVisitor(ObjectId connId, IList<ObjectId> inputIds, IList<ObjectId> componentIds, IList<ObjectId> removedIds)
        {
            _connId = connId;
            _componentIds = componentIds.ToHashSet();
            _inputIds = inputIds.ToHashSet();
            // Removed ids count as components, so references to them do not fail the check.
            _componentIds.UnionWith(removedIds.ToHashSet());
            var otherPartIds = new HashSet<ObjectId>();
            // Only one level of driven objects is added here: a component driving A and B adds A
            // and B, but objects driven by A are not added.
            foreach (var id in _componentIds)
            {
                var atomic = DatabaseManager.Open(id) as AutoConstructionObject;
                if (atomic != null)
                    otherPartIds.UnionWith(atomic.Drivens);
            }
            _componentIds.UnionWith(otherPartIds);
            HasValidDependecies = true;
        }

        public override void visit_AutoConstructionObject(AutoConstructionObject obj)
        {
            if (obj == null)
                return;
            var driven_ids = obj.Drivens;
            // Driven objects join the set before they are visited, so passive checks reached
            // through them treat these objects as components.
            _componentIds.UnionWith(driven_ids);
            foreach (var id in driven_ids)
            {
                var driven = DatabaseManager.Open(id) as ActiveConstructionElement;
                if (driven != null)
                {
                    if (driven is FeatureObject)
                        visit_FeatureObject(driven as FeatureObject);
                    else if (driven is AtomicElement)
                        visit_AtomicElement(driven as AtomicElement);
                }

                // Stops at the first driven object that fails instead of visiting the rest.
                if (!HasValidDependecies)
                    return;
            }
        }

        public override void visit_AtomicElement(AtomicElement obj)
        {
            if (obj == null)
                return;
            var feature_ids = obj.GetFeatures(false);
            {
                foreach (var id in feature_ids)
                {
                    var feature = DatabaseManager.Open(id) as FeatureObject;
                    if (feature != null)
                        visit_FeatureObject(feature);
                    if (!HasValidDependecies)
                        break;
                }
            }

            // Driven construction objects are checked only when every feature passed.
            if (HasValidDependecies)
            {
                var num_driven = obj.NumberOfDrivenConObj;
                for (int k = 0; k < num_driven; k++)
                {
                    var driven = obj.GetDrivenConObj(k);
                    if (driven != null)
                        visit_PassiveConstructionObject(driven);
                    if (!HasValidDependecies)
                        break;
                }
            }
        }

        public override void visit_FeatureObject(FeatureObject obj)
        {
            if (obj == null)
                return;
            var passive = obj.DrivingPassiveConstructionObject;
            if (passive != null)
                visit_PassiveConstructionObject(passive);
        }

        public override void visit_PassiveConstructionObject(PassiveConstructionObject obj)
        {
            if (obj == null)
                return;
            var userObj = obj as UserAutoConstructionObject;
            if (userObj != null)
            {
                // A user auto construction object passes only when it is in the component set or
                // is the connection itself.
                if (!_componentIds.Contains(userObj.GetObjectId()) && _connId != userObj.GetObjectId())
                {
                    HasValidDependecies = false;
                    return;
                }
            }
            else
            {
                var connObj = obj as ConnectionConstructionObject;
                if (connObj != null)
                {
                    var conn = connObj.GetConnection();
                    // Only the first means is checked; a connection with no means, or a null first
                    // means, leaves the flag unchanged.
                    if (conn != null && conn.getNumberOfMeans() > 0)
                    {
                        var mean = conn.getMeans(0);
                        if (mean != null && !_componentIds.Contains(mean.GetObjectId()))
                            HasValidDependecies = false;
                    }
                }
            }
        }

        public override void visit_ScrewBoltPattern(ScrewBoltPattern obj)
        {
            if (obj == null)
                return;
            // Patterns with a driving passive object are skipped; for the others every connected
            // element must be a component or an input, and the first one outside both fails the
            // check.
            if (!obj.HasDrivingPassiveConstructionObject)
            {
                IEnumerable<ObjectId> ids;
                obj.GetConnectedElements(out ids);
                foreach (var id in ids)
                {
                    if (!_componentIds.Contains(id) && !_inputIds.Contains(id))
                    {
                        HasValidDependecies = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as for screw bolt patterns, applied to weld patterns.
        /// </summary>
        public override void visit_WeldPattern(WeldPattern obj)
        {
            if (obj == null)
                return;
            if (!obj.HasDrivingPassiveConstructionObject)
            {
                IEnumerable<ObjectId> ids;
                obj.GetConnectedElements(out ids);
                foreach (var id in ids)
                {
                    if (!_componentIds.Contains(id) && !_inputIds.Contains(id))
                    {
                        HasValidDependecies = false;
                        return;
                    }
                }
            }
        }
    }
}
