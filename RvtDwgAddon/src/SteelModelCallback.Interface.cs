using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using AdvSteel = Autodesk.AdvanceSteel;
using RvtASGeomConversions;

namespace RvtDwgAddon
{
    /// <summary>
    /// The members of the host's ISteelModelCallback that take the host's forms (references for
    /// input members, a string template hash, rejected positions) or that the callback had no
    /// member for.
    /// </summary>
    internal partial class SteelModelCallback
    {
        /// <summary>
        /// The host's references as input members: each referenced element with the steel object it
        /// stands for.
        /// </summary>
        private static IList<SteelInputMemberInfo> ToMemberInfos(Document doc, IList<Reference> references)
        {
            if (references == null)
                return new List<SteelInputMemberInfo>();
            return references.Where(r => r != null)
                .Select(r => new SteelInputMemberInfo(r.ElementId, SteelElementProperties.GetExternalId(doc, r.ElementId)))
                .ToList();
        }

        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<Reference> parents, XYZ pickPoint, out int subelementId)
        {
            return CreateExternalElement(doc, id, type, ToMemberInfos(doc, parents), pickPoint, out subelementId);
        }

        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<CurveLoop> crvLoop, IList<Reference> parents, XYZ normal, out int subelementId)
        {
            return CreateExternalElement(doc, id, type, crvLoop, ToMemberInfos(doc, parents), normal, out subelementId);
        }

        /// <summary>
        /// A joint from its input points: the joint overload reads the points from the connection.
        /// </summary>
        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<XYZ> inputPoints, IList<Guid> inputPointsUids)
        {
            return CreateExternalElement(doc, id, type);
        }

        public bool CreateUserConnectionTemplate(Document doc, ElementId connectionId, IList<Reference> drivenMembers, IList<Reference> removedDrivenMembers,
            bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out string templateHash, out Guid templateUniqueId,
            out IList<int> rejectedDrivenMembersPos)
        {
            IList<SteelInputMemberInfo> driven = ToMemberInfos(doc, drivenMembers);
            IList<SteelInputMemberInfo> rejected;
            Guid hash;
            bool result = CreateUserConnectionTemplate(doc, connectionId, driven, ToMemberInfos(doc, removedDrivenMembers), creationMode,
                out templateData, out nTemplateDataSize, out hash, out templateUniqueId, out rejected);
            templateHash = hash == Guid.Empty ? string.Empty : hash.ToString();
            rejectedDrivenMembersPos = new List<int>();
            for (int i = 0; i < driven.Count; ++i)
            {
                if (rejected.Any(r => r.ElementId == driven[i].ElementId))
                    rejectedDrivenMembersPos.Add(i);
            }
            return result;
        }

        /// <summary>
        /// The connections an element is an input of, with their steel uids: they lose the element
        /// when it is split.
        /// </summary>
        public bool DisconnectFabricationModelElements(Document doc, ElementId oldRvtElemId, out IDictionary<ElementId, Guid> disconnectedElements)
        {
            disconnectedElements = new Dictionary<ElementId, Guid>();
            foreach (StructuralConnectionHandler connection in new FilteredElementCollector(doc).OfClass(typeof(StructuralConnectionHandler)).Cast<StructuralConnectionHandler>())
            {
                if (SteelConnectionUtil.GetInputMemberInfos(connection).Any(m => m.ElementId == oldRvtElemId))
                    disconnectedElements[connection.Id] = SteelElementProperties.GetExternalId(doc, connection.Id);
            }
            return disconnectedElements.Count > 0;
        }

        /// <summary>
        /// After a split: the new element gets its steel data, and each connection that lost the
        /// old element is rebuilt on its inputs.
        /// </summary>
        public bool SplitElement(Document doc, ElementId oldRvtElemId, ElementId newRvtElemId, IDictionary<ElementId, Guid> disconnectedElements)
        {
            AddFabricationData(doc, new List<ElementId> { newRvtElemId }, false);
            bool result = true;
            foreach (ElementId connectionId in disconnectedElements.Keys)
                result &= ConnectionTypeOrInputChanged(doc, connectionId, false);
            return result;
        }

        /// <summary>A split that failed: the connections are rebuilt on the inputs they have again.</summary>
        public void RollbackFailedFabricationElementDisconnect(Document doc, ElementId oldRvtElemId, IDictionary<ElementId, Guid> disconnectedElements)
        {
            foreach (ElementId connectionId in disconnectedElements.Keys)
                ConnectionTypeOrInputChanged(doc, connectionId, false);
        }

        /// <summary>The element's steel object is queued for refreshing its graphics.</summary>
        public bool AddConnectionIdRequiringRefresh(Document doc, ElementId connId)
        {
            Guid uid = SteelElementProperties.GetExternalId(doc, connId);
            if (uid == Guid.Empty || !SteelModelSyncState.HasStateFor(doc))
                return false;
            SteelModelSyncState.Instance(doc).AddElementIdRequiringRefresh(uid);
            return true;
        }

        /// <summary>
        /// Components leave the connection: the connection is broken up and rebuilt on its inputs,
        /// and the removed components get their own steel data.
        /// </summary>
        public void ExcludeFromConnectionAndCreateRevitElements(Document doc, ElementId connId, IList<Reference> removedComponents)
        {
            ConnectionTypeOrInputChanged(doc, connId, false);
            IList<ElementId> ids = (removedComponents ?? new List<Reference>()).Where(r => r != null).Select(r => r.ElementId).ToList();
            if (ids.Any())
                AddFabricationData(doc, ids, false);
        }

        /// <summary>
        /// A new contour for an existing object: its element's steel data is made again from the
        /// contour.
        /// </summary>
        public bool ModifyExternalObject(Document doc, Guid extId, IList<Reference> parents, GeomObjectType type, IList<CurveLoop> crvLoop, XYZ normal)
        {
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return false;
            ElementId id = att.RevitLink.GetRevitId(extId);
            SteelModelManager.Instance.AssociatedRvtElementsDeleted(doc, new List<Guid> { extId });
            int subelementId;
            return CreateExternalElement(doc, id, type, crvLoop, ToMemberInfos(doc, parents), normal, out subelementId);
        }

        /// <summary>A material left the project: the steel model's materials are mapped again.</summary>
        public void MaterialWasRemoved(Document doc, ElementId materialId)
        {
            SteelModelManager.MapMaterialsToAS(doc, false);
        }

        /// <summary>Sets whether changes run at once instead of queued; returns the former setting.</summary>
        public bool SetForceSyncExecution(Document doc, bool newValue)
        {
            SteelModelSyncState state = SteelModelSyncState.Instance(doc);
            bool old = state.ForceSyncExecution;
            state.ForceSyncExecution = newValue;
            return old;
        }

        /// <summary>Starts the steel engine (the services start it on first use).</summary>
        public void LoadSteelEngine()
        {
            SteelDwgServices services = SteelDwgServices.Instance;
        }

        /// <summary>Breaking a connection keeps the beam's geometry tags.</summary>
        public int GetGeomTagOnNewGeometryAfterBreakingConn(Document doc, ElementId newRvtElemId, Guid beamUid, int oldTag)
        {
            return oldTag;
        }

        /// <summary>The planes of the beam's end cuts: at each end, across the beam's axis.</summary>
        public void GetBeamModifiersGeometry(Document doc, ElementId id, out IList<Plane> planes)
        {
            planes = new List<Plane>();
            XYZ start, dir, yAxis, zAxis;
            if (!GetBeamAxes(doc, id, out start, out dir, out yAxis, out zAxis, out double length))
                return;
            planes.Add(Plane.CreateByNormalAndOrigin(dir.Negate(), start));
            planes.Add(Plane.CreateByNormalAndOrigin(dir, start + dir * length));
        }

        /// <summary>The beam's axes; its void intervals are not computed (none are given).</summary>
        public void GetBeamContourCutVoidIntervals(Document doc, ElementId id, out XYZ beamStart, out XYZ beamDir, out XYZ beamYAxis, out XYZ beamZAxis,
            out IList<SteelBeamVoidInterval> voidIntervals)
        {
            voidIntervals = new List<SteelBeamVoidInterval>();
            GetBeamAxes(doc, id, out beamStart, out beamDir, out beamYAxis, out beamZAxis, out double length);
        }

        private static bool GetBeamAxes(Document doc, ElementId id, out XYZ start, out XYZ dir, out XYZ yAxis, out XYZ zAxis, out double length)
        {
            start = XYZ.Zero; dir = XYZ.BasisX; yAxis = XYZ.BasisY; zAxis = XYZ.BasisZ; length = 0;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att == null)
                return false;
            using (new FabricationReadOnlyTransaction(doc))
            {
                AdvSteel.Modelling.Beam beam = SteelModelManager.Instance.GetASObject(doc, att.RevitLink.GetExtUniqueId(id)) as AdvSteel.Modelling.Beam;
                if (beam == null)
                    return false;
                XYZ s = beam.GetPointAtStart().ToXYZ().ScaleToFeet();
                XYZ e = beam.GetPointAtEnd().ToXYZ().ScaleToFeet();
                start = s;
                length = s.DistanceTo(e);
                dir = (e - s).Normalize();
                zAxis = Math.Abs(dir.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
                yAxis = zAxis.CrossProduct(dir).Normalize();
                zAxis = dir.CrossProduct(yAxis).Normalize();
                return true;
            }
        }
    }
}
