using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class PolyBeam
    {
        /// <summary>
        /// The beam's system polyline (stored with the beam when it was made).
        /// </summary>
        public unsafe Polyline3d GetPolyline(bool bInWCS)
        {
            Polyline3d poly = new Polyline3d();
            ObjectsApiEntry.GetPolyline(m_pFilerObject, "Polyline", poly.Native);
            return poly;
        }

        /// <summary>
        /// False when two vertices in a row lie within tol of each other (a segment of no length).
        /// </summary>
        public bool IsContinuous(Tol tol)
        {
            Point3d[] vertices = GetPolyline(true).Vertices;
            for (int i = 1; i < vertices.Length; i++)
                if (vertices[i].DistanceTo(vertices[i - 1]) <= tol.EqualPoint)
                    return false;
            return true;
        }
    }
}
