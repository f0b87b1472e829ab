using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class BeamShortening
    {
        /// <summary>
        /// Cuts dLength off the given end of the beam it is added to.
        /// </summary>
        public unsafe BeamShortening(Beam.eEnd end, double dLength)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kBeamShortening))
        {
            End = end;
            InsLength = dLength;
        }
    }

    public partial class PlateFeatVertFillet
    {
        /// <summary>
        /// Rounds vertex nVertexIndex of contour nContourIndex of the plate it is added to.
        /// </summary>
        public unsafe PlateFeatVertFillet(int nContourIndex, short nVertexIndex, double dRadius)
            : this(ObjectsApiEntry.NewFilerObject((int)CADAccess.FilerObject.eObjectType.kPlateFeatVertFillet))
        {
            Kernel.Set(m_pFilerObject, "Vertex", Kernel.V(nContourIndex), Kernel.V(nVertexIndex));
            Radius = dRadius;
        }
    }

    public partial class ConnectionHolePlate
    {
        /// <summary>
        /// Holes in the plate, placed in the coordinate system matCS by the arranger set later.
        /// </summary>
        public unsafe ConnectionHolePlate(Plate plate, Matrix3d matCS)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kConnectionHolePlate))
        {
            Kernel.Set(m_pFilerObject, "CoordSystem", Kernel.Snap(matCS.Native, sizeof(AstGeomMatrix3d)));
            Point3d origin;
            Vector3d x, y, z;
            matCS.GetCoordSystem(out origin, out x, out y, out z);
            Kernel.Set(m_pFilerObject, "PatternCenter", Kernel.Snap(origin.Native, sizeof(AstGeomPoint3d)));
            ObjectsApiEntry.AddFeature(plate.GetFilerObject(), m_pFilerObject);
        }
    }
}
