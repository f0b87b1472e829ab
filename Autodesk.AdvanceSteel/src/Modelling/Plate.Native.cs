using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class Plate
    {
        /// <summary>
        /// A rectangular plate of dLength (along the plane's x axis) by dWidth around ptCenter.
        /// </summary>
        public unsafe Plate(Plane plane, Point3d ptCenter, double dLength, double dWidth)
            : this((ASObjectsAPI.FilerObject*)Plate_Methods.Static_Create(Outline(plane, ptCenter, dLength, dWidth).Native))
        {
            FootingIsolated_Property.PlateBase_Set_DefinitionPlane((ASObjectsAPI.PlateBase*)m_pFilerObject, plane.Native);
        }

        /// <summary>
        /// A round plate of radius dRadius around ptCenter.
        /// </summary>
        public unsafe Plate(Plane plane, Point3d ptCenter, double dRadius)
            : this((ASObjectsAPI.FilerObject*)Plate_Methods.Static_Create(Circle(plane, ptCenter, dRadius).Native))
        {
            FootingIsolated_Property.PlateBase_Set_DefinitionPlane((ASObjectsAPI.PlateBase*)m_pFilerObject, plane.Native);
        }

        /// <summary>
        /// A plate in the plane at ptOrigin that has no outline yet.
        /// </summary>
        public unsafe Plate(Plane plane, Point3d ptOrigin)
            : this((ASObjectsAPI.FilerObject*)Plate_Methods.Static_Create(new Polyline3d(new[] { ptOrigin }, null, true, false).Native))
        {
            FootingIsolated_Property.PlateBase_Set_DefinitionPlane((ASObjectsAPI.PlateBase*)m_pFilerObject, plane.Native);
        }

        /// <summary>
        /// A plate whose outline runs through the points (moved onto the plane).
        /// </summary>
        public unsafe Plate(Plane plane, Point3d[] points)
            : this((ASObjectsAPI.FilerObject*)Plate_Methods.Static_Create(new Polyline3d(points, null, true, true).Native))
        {
            FootingIsolated_Property.PlateBase_Set_DefinitionPlane((ASObjectsAPI.PlateBase*)m_pFilerObject, plane.Native);
        }

        private static Polyline3d Outline(Plane plane, Point3d ptCenter, double dLength, double dWidth)
        {
            Vector3d x = plane.Normal.GetPerpVector();
            Vector3d y = plane.Normal.CrossProduct(x);
            Point3d[] corners = new Point3d[4];
            int[,] signs = { { -1, -1 }, { 1, -1 }, { 1, 1 }, { -1, 1 } };
            for (int i = 0; i < 4; i++)
                corners[i] = new Point3d(ptCenter).Add(new Vector3d(x).Multiply(signs[i, 0] * dLength / 2)).Add(new Vector3d(y).Multiply(signs[i, 1] * dWidth / 2));
            return new Polyline3d(corners, null, true, true);
        }

        private static Polyline3d Circle(Plane plane, Point3d ptCenter, double dRadius)
        {
            VertexInfo info = new VertexInfo(VertexInfo.VertexInfoType.AsVertCircCenter, dRadius, ptCenter, plane.Normal);
            return new Polyline3d(new[] { ptCenter }, new[] { info }, true, true);
        }
    }
}
