using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtASGeomConversions;

namespace RvtDwgAddon
{
    /// <summary>
    /// The members of the host's ISteelElement that the proxy had in another form or not at all.
    /// </summary>
    partial class SteelElementProxy
    {
        public bool TransformBy(Transform transform)
        {
            return TransformBy(RevitId, transform);
        }

        private ElementId RevitId
        {
            get
            {
                SteelAttDocument att = _extId != null ? SteelModelManager.Instance.GetAttachments(_doc) : null;
                return att != null ? att.RevitLink.GetRevitId(_extId.ExtId) : ElementId.InvalidElementId;
            }
        }

        /// <summary>A user point moves to pos: the move from its grip point is registered as a transform.</summary>
        public bool SetUserDefinedPointPosition(XYZ pos)
        {
            IDictionary<Guid, XYZ> grips;
            GetGripPoints(out grips);
            XYZ current;
            if (_extId == null || !grips.TryGetValue(_extId.ExtId, out current))
                return false;
            return TransformBy(Transform.CreateTranslation(pos - current));
        }

        /// <summary>
        /// The element leaves a connection it is no input of any more: the connection is rebuilt
        /// on its inputs.
        /// </summary>
        public bool DisconnectFromIfAppropriate(ElementId id)
        {
            IList<SteelInputMemberInfo> connected;
            GetConnectedElements(out connected);
            if (connected.Any(m => m.ElementId == id))
                return false;
            return SteelModelManager.Instance.ExtModelCallback.ConnectionTypeOrInputChanged(_doc, id, false);
        }

        /// <summary>Objects with a contour (plates, contour cuts) are edited by their sketch.</summary>
        public bool IsSketchEditable()
        {
            return IsEditable() && GetCurveLoop() != null;
        }

        /// <summary>Whether the custom connection connId made this object.</summary>
        public bool IsSubelementOfCustomConnection(ElementId connId)
        {
            if (_extId == null)
                return false;
            Guid connUid = SteelElementProperties.GetExternalId(_doc, connId);
            using (new FabricationReadOnlyTransaction(_doc))
            {
                var joint = SteelModelManager.Instance.GetASObject(_doc, connUid) as Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject;
                return joint != null && joint.CreatedObjects.Any(o => o != null && o.GetUniqueId() == _extId.ExtId);
            }
        }

        public IList<Guid> GetConnectedElementsUids()
        {
            IList<SteelInputMemberInfo> connected;
            GetConnectedElements(out connected);
            return connected.Select(m => m.GUID).ToList();
        }

        /// <summary>A beam's grip is its start point, keyed by the beam's uid.</summary>
        public void GetGripPoints(out IDictionary<Guid, XYZ> gripPoints)
        {
            gripPoints = new Dictionary<Guid, XYZ>();
            if (_extId == null)
                return;
            using (new FabricationReadOnlyTransaction(_doc))
            {
                var beam = SteelModelManager.Instance.GetASObject(_doc, _extId) as Autodesk.AdvanceSteel.Modelling.Beam;
                if (beam != null)
                    gripPoints[_extId.ExtId] = beam.GetPointAtStart().ToXYZ().ScaleToFeet();
            }
        }

        /// <summary>New graphics start from scratch: the element's graphics history is dropped.</summary>
        public void ResetHistoryAndSetEndFaceTags(int tagStartFineGeom, int tagEndFineGeom, int tagStartMediumGeom, int tagEndMediumGeom)
        {
            if (_extId == null)
                return;
            using (new FabricationReadOnlyTransaction(_doc))
            {
                var fo = SteelModelManager.Instance.GetASObject(_doc, _extId);
                if (fo != null)
                    Utils.AsyncRvtDataSerializer.SaveGraphicalData(fo, new Utils.GraphicsGenerationDataHistory());
            }
        }
    }
}
