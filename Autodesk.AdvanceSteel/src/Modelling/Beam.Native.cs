using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class Beam
    {
        /// <summary>
        /// The length of the beam's body: its system line less the shortenings at its ends.
        /// </summary>
        public unsafe double GetLength(BodyContext.eBodyContext bodyContext)
        {
            return m_pFilerObject == null ? 0.0 : ObjectsApiEntry.BeamLength(m_pFilerObject);
        }

        /// <summary>
        /// The point of the system line at the start, moved dOffset along the beam.
        /// </summary>
        public unsafe Point3d GetPointAtStart(double dOffset)
        {
            return new Point3d((AstGeomPoint3d*)ObjectsApiEntry.BeamPointAt(m_pFilerObject, true, dOffset));
        }

        public unsafe Point3d GetPointAtEnd(double dOffset)
        {
            return new Point3d((AstGeomPoint3d*)ObjectsApiEntry.BeamPointAt(m_pFilerObject, false, dOffset));
        }

        public unsafe void GetLengthOffset(out double dStart, out double dEnd, BodyContext.eBodyContext bodyContext)
        {
            // What SetLengthOffset stored.
            double[] offsets = ObjectsApiEntry.GetDoubles(m_pFilerObject, "LengthOffset", 2);
            dStart = offsets[0];
            dEnd = offsets[1];
        }

        /// <summary>
        /// The system line as a segment from the start point to the end point.
        /// </summary>
        public void GetSystemlineCurve(out Curve3d sysCurve, bool bInWCS, bool bUseOffsets)
        {
            sysCurve = new LineSeg3d().Set(GetPointAtStart(0.0), GetPointAtEnd(0.0));
        }
    }
}
