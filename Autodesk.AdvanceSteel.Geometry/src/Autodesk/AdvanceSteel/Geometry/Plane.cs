namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed plane over its native value: a point on the plane and its unit normal (six
    /// doubles). A new plane is the XY plane through the origin.
    /// </summary>
    public class Plane
    {
        internal unsafe AstGeomPlane* m_pNative;

        public unsafe Plane()
        {
            m_pNative = (AstGeomPlane*)NativeHeap.AllocBlock(sizeof(AstGeomPlane));
            ((double*)m_pNative)[5] = 1.0;
        }

        public Plane(Point3d ptOrigin, Vector3d vNormal) : this()
        {
            Set(ptOrigin, vNormal);
        }

        internal unsafe Plane(AstGeomPlane* pNative) : this()
        {
            NativeHeap.Copy(m_pNative, pNative, sizeof(AstGeomPlane));
        }

        unsafe ~Plane()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomPlane* Native => m_pNative;

        public unsafe Plane Set(Point3d ptOrigin, Vector3d vNormal)
        {
            double* d = (double*)m_pNative;
            Vector3d n = new Vector3d(vNormal).Normalize();
            d[0] = ptOrigin.x; d[1] = ptOrigin.y; d[2] = ptOrigin.z;
            d[3] = n.x; d[4] = n.y; d[5] = n.z;
            return this;
        }

        public unsafe Point3d PointOnPlane
        {
            get { double* d = (double*)m_pNative; return new Point3d(d[0], d[1], d[2]); }
        }

        public unsafe Vector3d Normal
        {
            get { double* d = (double*)m_pNative; return new Vector3d(d[3], d[4], d[5]); }
        }

        public Point3d Origin => PointOnPlane;

        public Plane TransformBy(Matrix3d mat)
        {
            return Set(PointOnPlane.TransformBy(mat), Normal.TransformBy(mat));
        }

        /// <summary>
        /// Signed distance of pt from the plane, along the normal.
        /// </summary>
        public double DistanceTo(Point3d pt)
        {
            return pt.Subtract(PointOnPlane).DotProduct(Normal);
        }
    }
}
