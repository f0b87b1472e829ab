using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Base of the managed 3D curves: owns the native curve in m_pNative, which the derived class's
    /// Set calls give its shape.
    /// </summary>
    public class Curve3d : IDisposable
    {
        protected internal unsafe AstGeomCurve3d* m_pNative;

        public unsafe Curve3d()
        {
            m_pNative = NativeMethods.astGeomCurve3dCreate();
        }

        unsafe ~Curve3d()
        {
            Dispose(false);
        }

        /// <summary>
        /// Lets a wrapper made with the default constructor take over a native curve the kernel
        /// handed out.
        /// </summary>
        internal unsafe Curve3d Attach(AstGeomCurve3d* pNative)
        {
            NativeMethods.astGeomCurve3dDelete(m_pNative);
            m_pNative = pNative;
            return this;
        }

        /// <summary>
        /// Length of the curve between its start and end.
        /// </summary>
        public unsafe double GetLength()
        {
            return NativeMethods.astGeomCurve3dLength(m_pNative);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            NativeMethods.astGeomCurve3dDelete(m_pNative);
            m_pNative = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
