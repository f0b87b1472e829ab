/*
 * Gets a bent beam's system-line arc from the curve stored as "SystemlineArc" and derives its
 * normal, center and length from that arc. GetArcNormal, GetArcCenter, Get3dPhysicalArc and
 * GetPhysLength all go through Get3dSystemlineArc, so each call reads the stored curve again.
 */
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class BentBeamBase
    {
        public void GetArcNormal(out Vector3d vNormal, bool bInWCS)
        {
            CircArc3d arc;
            Get3dSystemlineArc(out arc, bInWCS);
            vNormal = arc.Normal;
        }

        public void GetArcCenter(out Point3d ptCenter, bool bInWCS)
        {
            CircArc3d arc;
            Get3dSystemlineArc(out arc, bInWCS);
            ptCenter = arc.Center;
        }

        /// <summary>
        /// The arc of the system line (stored with the beam when it was made).
        /// </summary>
        public unsafe void Get3dSystemlineArc(out CircArc3d arcSys, bool bInWCS)
        {
            arcSys = new CircArc3d();
            // GetCurve fills the newly made arc's native object in place.
            ObjectsApiEntry.GetCurve(m_pFilerObject, "SystemlineArc", arcSys.m_pNative);
        }

        public void Get3dPhysicalArc(out CircArc3d arcPhys, BodyContext.eBodyContext bodyContext)
        {
            Get3dSystemlineArc(out arcPhys, true);
        }

        public double GetPhysLength(BodyContext.eBodyContext bodyContext)
        {
            CircArc3d arc;
            Get3dPhysicalArc(out arc, bodyContext);
            // The length of the arc: for example, radius 2 over a quarter turn gives π ≈ 3.14.
            return arc.GetLength();
        }
    }
}
