/*
 * A 3D vector whose x, y and z are the doubles at index 0, 1 and 2 of a native block that the
 * constructor allocates and the finalizer frees. Set, Normalize, Multiply, Negate, Add, Subtract
 * and TransformBy change this vector in place and return it, so calls can chain. CrossProduct and
 * the operators build a new vector and leave their operands unchanged. The comparisons without a
 * Tol use new Tol(), whose vector allowance is 1E-12.
 */
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed vector over its native value (three doubles in a 32-byte block).
    /// </summary>
    public class Vector3d
    {
        internal unsafe AstGeomVector3d* m_pNative;

        public unsafe Vector3d()
        {
            m_pNative = (AstGeomVector3d*)NativeHeap.AllocBlock(sizeof(AstGeomVector3d));
        }

        public Vector3d(double x, double y, double z) : this()
        {
            Set(x, y, z);
        }

        /// <summary>
        /// Copies the three components into a new block, so the copy and v change independently.
        /// </summary>
        public Vector3d(Vector3d v) : this(v.x, v.y, v.z)
        {
        }

        internal unsafe Vector3d(AstGeomVector3d* pNative) : this()
        {
            if (pNative != null)
                AstGeomVector3d.Assign(m_pNative, pNative);
        }

        unsafe ~Vector3d()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomVector3d* Native => m_pNative;

        /// <summary>
        /// Each access builds a new vector, so changing the returned one leaves later axes
        /// unchanged.
        /// </summary>
        public static Vector3d kXAxis => new Vector3d(1.0, 0.0, 0.0);

        public static Vector3d kYAxis => new Vector3d(0.0, 1.0, 0.0);

        public static Vector3d kZAxis => new Vector3d(0.0, 0.0, 1.0);

        public unsafe double x { get => ((double*)m_pNative)[0]; set => ((double*)m_pNative)[0] = value; }

        public unsafe double y { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }

        public unsafe double z { get => ((double*)m_pNative)[2]; set => ((double*)m_pNative)[2] = value; }

        public Vector3d Set(double dx, double dy, double dz)
        {
            x = dx; y = dy; z = dz;
            return this;
        }

        public double GetLength()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        public Vector3d Normalize()
        {
            double len = GetLength();
            // A zero vector has no direction, so it is returned unchanged instead of being divided
            // by zero.
            if (len > 0.0)
                Set(x / len, y / len, z / len);
            return this;
        }

        public double DotProduct(Vector3d v)
        {
            return x * v.x + y * v.y + z * v.z;
        }

        public Vector3d CrossProduct(Vector3d v)
        {
            // The product is right-handed: kXAxis crossed with kYAxis gives (0, 0, 1).
            return new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        }

        public Vector3d Multiply(double d)
        {
            return Set(x * d, y * d, z * d);
        }

        public Vector3d Negate()
        {
            return Multiply(-1.0);
        }

        public Vector3d Add(Vector3d v)
        {
            return Set(x + v.x, y + v.y, z + v.z);
        }

        public Vector3d Subtract(Vector3d v)
        {
            return Set(x - v.x, y - v.y, z - v.z);
        }

        public double GetAngleTo(Vector3d v)
        {
            double len = GetLength() * v.GetLength();
            if (len == 0.0)
                return 0.0;
            // The cosine is clamped to [-1, 1] because rounding can push it just past 1 for
            // parallel vectors, where Acos would give NaN.
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, DotProduct(v) / len)));
        }

        /// <summary>
        /// Any vector at right angles to this one.
        /// </summary>
        public Vector3d GetPerpVector()
        {
            // Crossing with Z gives nearly zero when this vector lies close to the Z axis (|x| and
            // |y| both below 1/64), so Y is used there. For example, (0, 0, 2) gives Y × (0, 0, 2)
            // = (2, 0, 0), which normalises to (1, 0, 0).
            Vector3d axis = Math.Abs(x) < 0.015625 && Math.Abs(y) < 0.015625 ? kYAxis : kZAxis;
            return axis.CrossProduct(this).Normalize();
        }

        public Vector3d TransformBy(Matrix3d mat)
        {
            double[] r = mat.Apply(x, y, z, 0.0);
            return Set(r[0], r[1], r[2]);
        }

        public bool IsParallelTo(Vector3d v)
        {
            return IsParallelTo(v, new Tol());
        }

        public bool IsParallelTo(Vector3d v, Tol tol)
        {
            double len = GetLength() * v.GetLength();
            // The sine of the angle, |a × b| / (|a||b|), is compared with the vector allowance; a
            // zero vector is parallel to nothing. For example, (1, 0, 0) and (2, 0, 0) have a zero
            // cross product, so they count as parallel.
            return len > 0.0 && CrossProduct(v).GetLength() / len <= tol.EqualVector;
        }

        public bool IsEqualTo(Vector3d v, Tol tol)
        {
            // Subtracts from a copy so that this vector keeps its value.
            return new Vector3d(this).Subtract(v).GetLength() <= tol.EqualVector;
        }

        /// <summary>
        /// Parallel and pointing the same way.
        /// </summary>
        public bool IsCodirectionalTo(Vector3d v)
        {
            return IsCodirectionalTo(v, new Tol());
        }

        public bool IsCodirectionalTo(Vector3d v, Tol tol)
        {
            // Parallel vectors with a negative dot product point opposite ways, for example (1, 0,
            // 0) and (-1, 0, 0).
            return IsParallelTo(v, tol) && DotProduct(v) > 0.0;
        }

        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a).Add(b);
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a).Subtract(b);
        }

        public static Vector3d operator *(Vector3d a, double d)
        {
            return new Vector3d(a).Multiply(d);
        }

        public static Vector3d operator /(Vector3d a, double d)
        {
            // Multiplies by the reciprocal, so a d of 0 gives infinite or NaN components instead
            // of an exception.
            return new Vector3d(a).Multiply(1.0 / d);
        }

        public static Vector3d operator *(double d, Vector3d a)
        {
            return new Vector3d(a).Multiply(d);
        }

        public override string ToString()
        {
            // The invariant culture keeps the decimal separator a period whatever the user's
            // locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
        }
    }
}
