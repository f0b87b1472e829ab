using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Contours
{
    public partial class Hole
    {
        /// <summary>
        /// The outline of the hole at each place the arranger puts one, as one polyline per hole
        /// joined in order; false when there is no hole or no place.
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
