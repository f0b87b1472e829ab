/*
 * Wraps a native three-dimensional elliptical arc behind the inherited m_pNative pointer. It
 * exposes read-only geometry queries and point or vector containment tests, each casting the
 * pointer to AstGeomEllipArc3d* and calling a Module1 routine. No value is cached, so every read
 * goes back to the native object. Dispose(true) runs DisposeManaged before the base class, with
 * the base call kept in a finally block.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class EllipArc3d : Curve3d
    {
        /// <summary>
        /// Holds no managed state to release; Dispose(true) calls it ahead of the base class.
        /// </summary>
        private void DisposeManaged()
        {
        }

        public unsafe Point3d Center => new Point3d(Module1.sk((AstGeomEllipArc3d*) this.m_pNative));

        public unsafe double MajorRadius => Module1.sj((AstGeomEllipArc3d*) this.m_pNative);

        public unsafe double MinorRadius => Module1.si((AstGeomEllipArc3d*) this.m_pNative);

        public unsafe double IncludedAngle => Module1.sh((AstGeomEllipArc3d*) this.m_pNative);

        public unsafe double FullLength => Module1.sg((AstGeomEllipArc3d*) this.m_pNative);

        public unsafe Vector3d StartVector => new Vector3d(Module1.sd((AstGeomEllipArc3d*) this.m_pNative));

        public unsafe Vector3d MajorAxis => new Vector3d(Module1.sb((AstGeomEllipArc3d*) this.m_pNative));

        /// <summary>
        /// Cast without checking, so the order of the ArcType members (0 FullEllipse, 1 SimpleArc,
        /// 2 BadArc) defines how native values are read.
        /// </summary>
        public unsafe EllipArc3d.ArcType Type => (EllipArc3d.ArcType) Module1.rz((AstGeomEllipArc3d*) this.m_pNative);

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsInside(Point3d pt, Tol tol)
        {
            return Module1.sn((AstGeomEllipArc3d*) this.m_pNative, pt.Native, tol.Native);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsInAngleInterval(Vector3d vec, Tol tol)
        {
            return Module1.sm((AstGeomEllipArc3d*) this.m_pNative, vec.Native, tol.Native);
        }

        /// <summary>
        /// Differs from the vector overload only in passing pt.Native, so the argument type selects
        /// which Module1.sm overload runs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsInAngleInterval(Point3d pt, Tol tol)
        {
            return Module1.sm((AstGeomEllipArc3d*) this.m_pNative, pt.Native, tol.Native);
        }

        public unsafe AstGeomEllipArc3d* Native
        {
            get => (AstGeomEllipArc3d*)this.m_pNative;
            set => Module1.ry((AstGeomEllipArc3d*) this.m_pNative, value);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base.Dispose(true) run even if DisposeManaged throws.
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        public enum ArcType
        {
            FullEllipse,
            SimpleArc,
            BadArc
        }
    }
}
