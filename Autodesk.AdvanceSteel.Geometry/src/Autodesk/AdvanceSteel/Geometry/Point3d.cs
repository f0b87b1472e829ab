/*
 * Wraps a point's three doubles in a native block that the wrapper allocates itself and frees in
 * its finalizer. Set, Add, Subtract(Vector3d) and TransformBy change this point and return it,
 * while Subtract(Point3d), AsVector and the operators build new objects. Callers who must keep a
 * point unchanged copy it first, as OrthoProject and operator + do.
 */
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed point over its native value (three doubles); the wrapper owns its own block and
    /// copies any native value it is built from.
    /// </summary>
    public class Point3d
    {
        internal unsafe AstGeomPoint3d* m_pNative;

        public unsafe Point3d()
        {
            m_pNative = (AstGeomPoint3d*)NativeHeap.AllocBlock(sizeof(AstGeomPoint3d));
        }

        public Point3d(double x, double y, double z) : this()
        {
            Set(x, y, z);
        }

        public Point3d(Point3d pt) : this(pt.x, pt.y, pt.z)
        {
        }

        internal unsafe Point3d(AstGeomPoint3d* pNative) : this()
        {
            // A null pointer skips the copy, leaving the new block as allocated.
            if (pNative != null)
                AstGeomPoint3d.CopyNative(m_pNative, pNative);
        }

        unsafe ~Point3d()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomPoint3d* Native => m_pNative;

        /// <summary>
        /// Each access returns a new point, so changing it alters no shared value.
        /// </summary>
        public static Point3d kOrigin => new Point3d();

        public unsafe double x { get => ((double*)m_pNative)[0]; set => ((double*)m_pNative)[0] = value; }

        public unsafe double y { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }

        public unsafe double z { get => ((double*)m_pNative)[2]; set => ((double*)m_pNative)[2] = value; }

        public Point3d Set(double dx, double dy, double dz)
        {
            x = dx; y = dy; z = dz;
            return this;
        }

        public double DistanceTo(Point3d pt)
        {
            return Subtract(pt).GetLength();
        }

        /// <summary>
        /// Changes this point; operator + gives a new one instead.
        /// </summary>
        public Point3d Add(Vector3d v)
        {
            return Set(x + v.x, y + v.y, z + v.z);
        }

        public Vector3d Subtract(Point3d pt)
        {
            return new Vector3d(x - pt.x, y - pt.y, z - pt.z);
        }

        public Point3d Subtract(Vector3d v)
        {
            return Set(x - v.x, y - v.y, z - v.z);
        }

        public Point3d TransformBy(Matrix3d mat)
        {
            // w = 1 so the translation applies. Example: a translation by (1, 2, 3) moves (0, 0,
            // 0) to (1, 2, 3).
            double[] r = mat.Apply(x, y, z, 1.0);
            return Set(r[0], r[1], r[2]);
        }

        public bool IsEqualTo(Point3d pt)
        {
            return IsEqualTo(pt, new Tol());
        }

        public bool IsEqualTo(Point3d pt, Tol tol)
        {
            // Compares the straight-line distance with the tolerance, counting equality as a
            // match.
            return DistanceTo(pt) <= tol.EqualPoint;
        }

        public Vector3d AsVector()
        {
            return new Vector3d(x, y, z);
        }

        /// <summary>
        /// The point of the plane nearest to this one (a new point).
        /// </summary>
        public Point3d OrthoProject(Plane plane)
        {
            // The copy is needed because Subtract(Vector3d) changes its point. Example: on the
            // plane through the origin with normal (0, 0, 1), (2, 3, 5) is 5 away and projects to
            // (2, 3, 0).
            return new Point3d(this).Subtract(plane.Normal.Multiply(plane.DistanceTo(this)));
        }

        public static Vector3d operator -(Point3d a, Point3d b)
        {
            return a.Subtract(b);
        }

        public static Point3d operator +(Point3d a, Vector3d v)
        {
            return new Point3d(a).Add(v);
        }

        public static Point3d operator *(Point3d a, double d)
        {
            return new Point3d(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal point in every locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
        }
    }
}
