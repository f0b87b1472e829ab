/*
 * A 2D vector whose x and y live in a native block that the constructor allocates and the
 * finalizer frees. The x and y properties read and write that block directly as the doubles at
 * index 0 and 1.
 */
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed 2D vector over its native value (two doubles in a 24-byte block).
    /// </summary>
    public class Vector2d
    {
        internal unsafe AstGeomVector2d* m_pNative;

        public unsafe Vector2d()
        {
            m_pNative = (AstGeomVector2d*)NativeHeap.AllocBlock(sizeof(AstGeomVector2d));
        }

        public Vector2d(double x, double y) : this()
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Copies the given native value into the newly allocated block; with a null pointer the
        /// block is left as allocated.
        /// </summary>
        internal unsafe Vector2d(AstGeomVector2d* pNative) : this()
        {
            if (pNative != null)
                AstGeomVector2d.Assign(m_pNative, pNative);
        }

        unsafe ~Vector2d()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomVector2d* Native => m_pNative;

        /// <summary>
        /// Each access builds a new vector, so changing the returned one leaves later axes
        /// unchanged.
        /// </summary>
        public static Vector2d kXAxis => new Vector2d(1.0, 0.0);

        public static Vector2d kYAxis => new Vector2d(0.0, 1.0);

        public unsafe double x { get => ((double*)m_pNative)[0]; set => ((double*)m_pNative)[0] = value; }

        public unsafe double y { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }

        public double GetLength()
        {
            // This is the Euclidean length; for example, (3, 4) gives 5.
            return Math.Sqrt(x * x + y * y);
        }
    }
}
