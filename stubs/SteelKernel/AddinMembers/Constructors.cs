// Stand-in for constructors and getters of the steel kernel's model objects that the steel add-in calls and Autodesk.AdvanceSteel lacks: new kernel objects holding what they were made with.
using System;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class ExternalConElement
    {
        public unsafe ExternalConElement()
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kExternalConElement))
        {
        }
    }
}

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class Connector
    {
        public unsafe Connector()
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kConnector))
        {
        }
    }

    public partial class BeamNotchEx
    {
        /// <summary>A cope at the beam's end, on the side, of the depth and length given.</summary>
        public unsafe BeamNotchEx(Beam.eEnd end, Beam.eSide side, double depth, double length)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kBeamNotchEx))
        {
            Kernel.Set(m_pFilerObject, "End", Kernel.V(end));
            Kernel.Set(m_pFilerObject, "Side", Kernel.V(side));
            Kernel.Set(m_pFilerObject, "Depth", depth);
            Kernel.Set(m_pFilerObject, "Length", length);
        }
    }

    public partial class BeamMultiContourNotch
    {
        /// <summary>Which faces the contour cuts.</summary>
        public enum eContourType { Normal, OnlyUpper, OnlyLower, UpperAndLower }

        /// <summary>A notch at the beam's end along the contour, in the plane of the normal.</summary>
        public unsafe BeamMultiContourNotch(Beam beam, Beam.eEnd end, Polyline3d contour, Vector3d normal, Vector3d lengthDirection)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kBeamMultiContourNotch))
        {
            Kernel.Set(m_pFilerObject, "End", Kernel.V(end));
            Kernel.Set(m_pFilerObject, "Contour", contour.Vertices);
            Kernel.Set(m_pFilerObject, "Normal", new Vector3d(normal));
            Kernel.Set(m_pFilerObject, "LengthDirection", new Vector3d(lengthDirection));
        }
    }

    public partial class PlateContourNotch
    {
        /// <summary>Which faces the contour cuts.</summary>
        public enum eContourType { Normal, OnlyUpper, OnlyLower, UpperAndLower }

        /// <summary>A notch of the plate along the contour; the vertex information keeps each vertex's arc radius.</summary>
        public unsafe PlateContourNotch(Plate plate, int gap, Polyline3d contour, Vector3d normal, Vector3d lengthDirection)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kPlateContourNotch))
        {
            Kernel.Set(m_pFilerObject, "Gap", (long)gap);
            Kernel.Set(m_pFilerObject, "Contour", contour.Vertices);
            Kernel.Set(m_pFilerObject, "VertexInformation", (contour.VertexInformation ?? new VertexInfo[0]).Select(v => v.Radius).ToArray());
            Kernel.Set(m_pFilerObject, "Normal", new Vector3d(normal));
            Kernel.Set(m_pFilerObject, "LengthDirection", new Vector3d(lengthDirection));
        }
    }

    public partial class ConnectionHoleBeam
    {
        /// <summary>Holes in the beam at its end, placed in the coordinate system given.</summary>
        public unsafe ConnectionHoleBeam(Beam beam, Matrix3d cs, Beam.eEnd end)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kConnectionHoleBeam))
        {
            Kernel.Set(m_pFilerObject, "End", Kernel.V(end));
            this.CS = cs;
        }
    }

    public partial class Beam
    {
        private unsafe Vector2d StoredOffsets()
        {
            return new Vector2d((AstGeomVector2d*)Kernel.Block(Kernel.Get(m_pFilerObject, "Offsets"), 0, sizeof(AstGeomVector2d)));
        }
    }

    public partial class PlateBase
    {
        /// <summary>The plane of the outline: through its first point, across its normal.</summary>
        private unsafe Plane StoredDefinitionPlane()
        {
            PolylineCell c = ObjectsApiEntry.Contour(m_pFilerObject);
            double[] o = c.Points.Count > 0 ? c.Points[0] : new double[3];
            return new Plane(new Point3d(o[0], o[1], o[2]), new Vector3d(c.Normal[0], c.Normal[1], c.Normal[2]));
        }
    }
}
