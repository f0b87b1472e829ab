/*
 * Keeps a 4x4 transform as sixteen doubles in a native block that it allocates itself and frees in
 * its finalizer, addressed through the [row, col] indexer at row * 4 + col. Points are column
 * vectors: Apply multiplies the matrix by (x, y, z, w), so the translation lives in the last
 * column and a * b applies b first. The Set methods and Invert change this matrix in place and
 * return it for chaining, while Multiply, GetInverse and the static builders return new matrices.
 */
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed 4x4 transformation over its native value (sixteen doubles, row by row); a new
    /// matrix is the identity.
    /// </summary>
    public class Matrix3d
    {
        internal unsafe AstGeomMatrix3d* m_pNative;

        public unsafe Matrix3d()
        {
            m_pNative = (AstGeomMatrix3d*)NativeHeap.AllocBlock(sizeof(AstGeomMatrix3d));
            SetToIdentity();
        }

        /// <summary>
        /// this() allocates a separate block before the values are copied, so the copy shares no
        /// memory with mat.
        /// </summary>
        public Matrix3d(Matrix3d mat) : this()
        {
            for (int i = 0; i < 16; i++)
                this[i / 4, i % 4] = mat[i / 4, i % 4];
        }

        /// <summary>
        /// A null pointer leaves the identity in place.
        /// </summary>
        internal unsafe Matrix3d(AstGeomMatrix3d* pNative) : this()
        {
            if (pNative != null)
                AstGeomMatrix3d.Assign(m_pNative, pNative);
        }

        unsafe ~Matrix3d()
        {
            // The block is released only here, when the collector finalizes the wrapper.
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomMatrix3d* Native => m_pNative;

        public unsafe double this[int row, int col]
        {
            // Example: [1, 3] is element 7, the y part of the translation.
            get => ((double*)m_pNative)[row * 4 + col];
            set => ((double*)m_pNative)[row * 4 + col] = value;
        }

        public Matrix3d SetToIdentity()
        {
            // i / 4 is the row and i % 4 the column, so elements 0, 5, 10 and 15 get 1.
            for (int i = 0; i < 16; i++)
                this[i / 4, i % 4] = i / 4 == i % 4 ? 1.0 : 0.0;
            return this;
        }

        public Matrix3d SetToTranslation(Vector3d v)
        {
            SetToIdentity();
            this[0, 3] = v.x;
            this[1, 3] = v.y;
            this[2, 3] = v.z;
            return this;
        }

        /// <summary>
        /// The matrix that takes world coordinates given in the system (origin, x, y, z) to world
        /// coordinates: the axes are its columns.
        /// </summary>
        public Matrix3d SetCoordSystem(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            // Starting from the identity keeps the last row at 0 0 0 1. Example: with x axis (0,
            // 1, 0), the system's point (1, 0, 0) becomes origin + (0, 1, 0).
            SetToIdentity();
            Vector3d[] axes = { xAxis, yAxis, zAxis };
            for (int c = 0; c < 3; c++)
            {
                this[0, c] = axes[c].x;
                this[1, c] = axes[c].y;
                this[2, c] = axes[c].z;
            }
            this[0, 3] = origin.x;
            this[1, 3] = origin.y;
            this[2, 3] = origin.z;
            return this;
        }

        /// <summary>
        /// Reads the same columns back; the axes come out as stored, without normalizing.
        /// </summary>
        public void GetCoordSystem(out Point3d origin, out Vector3d xAxis, out Vector3d yAxis, out Vector3d zAxis)
        {
            origin = new Point3d(this[0, 3], this[1, 3], this[2, 3]);
            xAxis = new Vector3d(this[0, 0], this[1, 0], this[2, 0]);
            yAxis = new Vector3d(this[0, 1], this[1, 1], this[2, 1]);
            zAxis = new Vector3d(this[0, 2], this[1, 2], this[2, 2]);
        }

        /// <summary>
        /// this * mat, as a new matrix.
        /// </summary>
        public Matrix3d Multiply(Matrix3d mat)
        {
            // The product is computed from both operands before Store writes it into a fresh
            // matrix, so neither operand changes.
            return new Matrix3d().Store(Product(this, mat));
        }

        /// <summary>
        /// Inverts a rigid or affine transformation (the last row is 0 0 0 1).
        /// </summary>
        public Matrix3d Invert()
        {
            // Only the 3x3 linear part is inverted; the translation is handled after it.
            double[,] a = new double[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    a[r, c] = this[r, c];
            // Determinant by cofactor expansion along the first row.
            double det = a[0, 0] * (a[1, 1] * a[2, 2] - a[1, 2] * a[2, 1])
                       - a[0, 1] * (a[1, 0] * a[2, 2] - a[1, 2] * a[2, 0])
                       + a[0, 2] * (a[1, 0] * a[2, 1] - a[1, 1] * a[2, 0]);
            // An exactly zero determinant leaves the matrix unchanged and returns it.
            if (det == 0.0)
                return this;
            double[] result = new double[16];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                {
                    // The cyclic indices take the cofactor of element (c, r), with its sign, so
                    // result holds the transposed adjugate over det. Example: r = 0, c = 1 gives
                    // (a[2,1]a[0,2] - a[2,2]a[0,1]) / det.
                    int r1 = (c + 1) % 3, r2 = (c + 2) % 3, c1 = (r + 1) % 3, c2 = (r + 2) % 3;
                    result[r * 4 + c] = (a[r1, c1] * a[r2, c2] - a[r1, c2] * a[r2, c1]) / det;
                }
            // The new translation is minus the inverted 3x3 times the old one. Example: a pure
            // translation by (5, 0, 0) inverts to one by (-5, 0, 0).
            for (int r = 0; r < 3; r++)
                result[r * 4 + 3] = -(result[r * 4] * this[0, 3] + result[r * 4 + 1] * this[1, 3] + result[r * 4 + 2] * this[2, 3]);
            // Elements 12 to 14 stay 0 from the array's creation, so the last row becomes 0 0 0 1
            // whatever this held.
            result[15] = 1.0;
            // Writes into this matrix; GetInverse copies first to keep the original.
            return Store(result);
        }

        public static Matrix3d kIdentity => new Matrix3d();

        public static Matrix3d GetTranslation(Vector3d v)
        {
            return new Matrix3d().SetToTranslation(v);
        }

        /// <summary>
        /// The rotation by angle (radians, counter-clockwise looking down the axis) about an axis
        /// through the origin.
        /// </summary>
        public static Matrix3d GetRotation(double angle, Vector3d axis)
        {
            // Rotation about a unit axis (Rodrigues' formula). Example: angle pi/2 about z gives
            // m[0,1] = -1 and m[1,0] = 1, so the x axis maps onto the y axis.
            Vector3d u = new Vector3d(axis).Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1.0 - c;
            Matrix3d m = new Matrix3d();
            m[0, 0] = t * u.x * u.x + c; m[0, 1] = t * u.x * u.y - s * u.z; m[0, 2] = t * u.x * u.z + s * u.y;
            m[1, 0] = t * u.x * u.y + s * u.z; m[1, 1] = t * u.y * u.y + c; m[1, 2] = t * u.y * u.z - s * u.x;
            m[2, 0] = t * u.x * u.z - s * u.y; m[2, 1] = t * u.y * u.z + s * u.x; m[2, 2] = t * u.z * u.z + c;
            return m;
        }

        public Matrix3d GetInverse()
        {
            return new Matrix3d(this).Invert();
        }

        /// <summary>
        /// The four rows of four values.
        /// </summary>
        public double[][] Values
        {
            get
            {
                // Builds new arrays, so editing them does not change the matrix.
                double[][] rows = new double[4][];
                for (int r = 0; r < 4; r++)
                {
                    rows[r] = new double[4];
                    for (int c = 0; c < 4; c++)
                        rows[r][c] = this[r, c];
                }
                return rows;
            }
            set
            {
                // Each of the first four rows must hold at least four values, or the read throws.
                double[] values = new double[16];
                for (int i = 0; i < 16; i++)
                    values[i] = value[i / 4][i % 4];
                Store(values);
            }
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            return a.Multiply(b);
        }

        /// <summary>
        /// w = 1, as Point3d.TransformBy passes, adds the translation column; w = 0 leaves it out.
        /// The last row is not used.
        /// </summary>
        internal double[] Apply(double x, double y, double z, double w)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                r[i] = this[i, 0] * x + this[i, 1] * y + this[i, 2] * z + this[i, 3] * w;
            return r;
        }

        private static double[] Product(Matrix3d a, Matrix3d b)
        {
            // r starts at zero and collects the row-by-column sums.
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a[i, k] * b[k, j];
            return r;
        }

        private Matrix3d Store(double[] values)
        {
            for (int i = 0; i < 16; i++)
                this[i / 4, i % 4] = values[i];
            return this;
        }
    }
}
