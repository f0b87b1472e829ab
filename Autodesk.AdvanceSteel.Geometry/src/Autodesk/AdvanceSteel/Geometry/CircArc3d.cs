/*
 * Wraps a native three-dimensional circular arc through the inherited m_pNative pointer, casting
 * it to AstGeomCircArc3d* in every property, in Set and in the Native accessor, and forwarding to
 * Module1 routines. Radius and StartVector can be written one at a time. Set replaces center,
 * normal and radius in one call and returns this for chaining.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    public partial class CircArc3d : Curve3d
    {
        /// <summary>
        /// Type casts the native integer to this enum by position (0 FullCircle, 1 SimpleArc, 2
        /// BadArc), so the member order must match the native values.
        /// </summary>
        public enum ArcType
        {
            FullCircle,
            SimpleArc,
            BadArc
        }

        public unsafe Point3d Center => new Point3d(Module1.pv((AstGeomCircArc3d*) this.m_pNative));

        public unsafe double Radius
        {
            get => Module1.pu((AstGeomCircArc3d*) this.m_pNative);
            set
            {
                AstGeomCircArc3d* astGeomCircArc3dPtr = (AstGeomCircArc3d*) this.m_pNative;
                double dVal = value;
                Module1.ps(astGeomCircArc3dPtr, dVal);
            }
        }

        public unsafe Vector3d StartVector
        {
            get => new Vector3d(Module1.pr((AstGeomCircArc3d*) this.m_pNative));
            // The setter hands value.Native to Module1.pq, while the getter builds a fresh
            // Vector3d from the native result on each read.
            set => Module1.pq((AstGeomCircArc3d*) this.m_pNative, value.Native);
        }

        public unsafe Vector3d Normal => new Vector3d(Module1.po((AstGeomCircArc3d*) this.m_pNative));

        public unsafe double IncludedAngle => Module1.pk((AstGeomCircArc3d*) this.m_pNative);

        public unsafe CircArc3d.ArcType Type => (CircArc3d.ArcType) Module1.pj((AstGeomCircArc3d*) this.m_pNative);

        /// <summary>
        /// Takes no angles: only center, normal and radius reach Module1.pi.
        /// </summary>
        public unsafe CircArc3d Set(Point3d ptCenter, Vector3d vNormal, double dRadius)
        {
            AstGeomCircArc3d* astGeomCircArc3dPtr = (AstGeomCircArc3d*) this.m_pNative;
            Point3d ptCenter1 = ptCenter;
            Vector3d vNormal1 = vNormal;
            double dRadius1 = dRadius;
            Module1.pi(astGeomCircArc3dPtr, ptCenter1.Native, vNormal1.Native, dRadius1);
            return this;
        }

        public unsafe AstGeomCircArc3d* Native
        {
            get => (AstGeomCircArc3d*)this.m_pNative;
            // Passes both pointers to Module1.ph without reassigning m_pNative.
            set => Module1.ph((AstGeomCircArc3d*) this.m_pNative, value);
        }

        /// <summary>
        /// Forwards the disposing flag unchanged to Curve3d.Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
