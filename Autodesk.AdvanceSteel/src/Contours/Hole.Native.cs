using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Contours
{
    public partial class Hole
    {
        /// <summary>
        /// A round hole of the given diameter.
        /// </summary>
        public unsafe Hole(double dDiameter)
        {
            m_pNative = (ASObjectsAPI.Hole*)Kernel.NewObject();
            Diameter = dDiameter;
        }

        /// <summary>
        /// The outline of the hole at the arranger's element nIndex (at the origin without an
        /// arranger); false when there is no such element.
        /// </summary>
        public unsafe bool GetPolygon(out Polyline3d polygon, Arranger arranger, double dDeviation, int nIndex)
        {
            polygon = null;
            if (m_pNative == null)
                return false;
            polygon = new Polyline3d();
            return ObjectsApiEntry.HolePolygon(m_pNative, arranger == null ? null : arranger.Native, nIndex, polygon.Native);
        }

        private unsafe void flo()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
