/*
 * Wraps a native 2D point: each instance allocates its own two-double block from NativeHeap, x and
 * y read and write it in place, and the finalizer frees it.
 */
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed 2D point over its native value (two doubles).
    /// </summary>
    public class Point2d
    {
        internal unsafe AstGeomPoint2d* m_pNative;

        public unsafe Point2d()
        {
            m_pNative = (AstGeomPoint2d*)NativeHeap.AllocBlock(sizeof(AstGeomPoint2d));
        }

        /// <summary>
        /// The chained this() must allocate the block before the x and y setters write into it.
        /// </summary>
        public Point2d(double x, double y) : this()
        {
            this.x = x;
            this.y = y;
        }

        internal unsafe Point2d(AstGeomPoint2d* pNative) : this()
        {
            NativeHeap.Copy(m_pNative, pNative, sizeof(AstGeomPoint2d));
        }

        unsafe ~Point2d()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomPoint2d* Native => m_pNative;

        public unsafe double x { get => ((double*)m_pNative)[0]; set => ((double*)m_pNative)[0] = value; }

        public unsafe double y { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }

        public double DistanceTo(Point2d pt)
        {
            double dx = x - pt.x, dy = y - pt.y;
            // Straight-line distance, e.g. from (0,0) to (3,4): dx=-3, dy=-4, sqrt(9+16)=5.
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
