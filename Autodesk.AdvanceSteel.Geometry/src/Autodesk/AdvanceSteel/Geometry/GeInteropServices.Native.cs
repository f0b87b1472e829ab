/*
 * Turns pointers the native kernel returns into managed objects. MgdCurve reads the curve's kind
 * string, builds the matching Curve3d subclass and hands it the pointer through Attach, so the
 * wrapper takes ownership of that native curve. The two array helpers read every element of a
 * native list into a new managed object and then delete the list itself.
 */
namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Wraps what the kernel hands out (curves, point and vertex lists) into managed objects.
    /// </summary>
    public sealed partial class GeInteropServices
    {
        /// <summary>
        /// The managed class matching the native curve's kind; null for a null curve.
        /// </summary>
        unsafe public static Curve3d MgdCurve(AstGeomCurve3d* pNative)
        {
            if (pNative == null)
                return null;
            Curve3d curve;
            switch (NativeMethods.astGeomCurve3dKind(pNative))
            {
                case "Line3d": curve = new Line3d(); break;
                case "LineSeg3d": curve = new LineSeg3d(); break;
                case "CircArc3d": curve = new CircArc3d(); break;
                case "EllipArc3d": curve = new EllipArc3d(); break;
                case "CompositeCurve3d": curve = new CompositeCurve3d(); break;
                // Any other kind falls back to the base Curve3d, which still offers GetLength.
                default: curve = new Curve3d(); break;
            }
            // Attach deletes whatever native curve the new wrapper made for itself and then keeps
            // pNative.
            return curve.Attach(pNative);
        }

        unsafe public static Point3d[] MgdPointArray(void* astPoints)
        {
            int count = NativeMethods.astGeomListLength(astPoints);
            Point3d[] points = new Point3d[count];
            // Each element is read before the list is deleted; the Point3d constructor copies it
            // into the point's own block.
            for (int i = 0; i < count; ++i)
                points[i] = new Point3d((AstGeomPoint3d*)NativeMethods.astGeomListAt(astPoints, i));
            NativeMethods.astGeomListDelete(astPoints);
            return points;
        }

        unsafe public static VertexInfo[] MgdVertexArray(void* astVertices)
        {
            // An empty list gives an empty array, and the list is still deleted.
            int count = NativeMethods.astGeomListLength(astVertices);
            VertexInfo[] vertices = new VertexInfo[count];
            for (int i = 0; i < count; ++i)
                vertices[i] = new VertexInfo((AstGeomVertexInfo*)NativeMethods.astGeomListAt(astVertices, i));
            NativeMethods.astGeomListDelete(astVertices);
            return vertices;
        }
    }
}
