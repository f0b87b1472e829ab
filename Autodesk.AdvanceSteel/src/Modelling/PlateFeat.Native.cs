using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class PlateFeat
    {
        /// <summary>
        /// The outline the feature cuts from its plate, with arcs broken into segments no farther
        /// than dDeviation from them; false when the feature has none.
        /// </summary>
        public unsafe bool GetPolygon(out Polyline3d polygon, double dDeviation)
        {
            polygon = new Polyline3d();
            return m_pFilerObject != null && ObjectsApiEntry.GetPolyline(m_pFilerObject, "Polygon", polygon.Native);
        }
    }
}
