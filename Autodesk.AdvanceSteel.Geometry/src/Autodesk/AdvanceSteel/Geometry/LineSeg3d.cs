using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Geometry
{
    unsafe public partial class LineSeg3d : Curve3d
    {
        private void ReleaseManagedResources()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        unsafe public LineSeg3d Set(Point3d ptStart, Point3d ptEnd)
        {
#if __ACAD_
            NativeHelpers.astGeomLineSeg3dSetLineSeg(m_pNative, ptStart.Native, ptEnd.Native);
#else
            NativeMethods.astGeomLineSeg3dSetLineSeg(m_pNative, ptStart.Native, ptEnd.Native);
#endif
            return this;
        }

        unsafe public LineSeg3d Set(Point3d ptStart, Vector3d vDir)
        {
#if __ACAD_
            NativeHelpers.astGeomLineSeg3dSetPtVec(m_pNative, ptStart.Native, vDir.Native);
#else
            NativeMethods.astGeomLineSeg3dSetPtVec(m_pNative, ptStart.Native, vDir.Native);
#endif

            return this;
        }

        public unsafe Point3d StartPoint
        {
            get
            {
#if __ACAD_
                return new Point3d(NativeHelpers.astGeomLineSeg3dGetStartPoint((AstGeomLineSeg3d*)m_pNative));
#else
                return new Point3d(NativeMethods.astGeomLineSeg3dGetStartPoint((AstGeomLineSeg3d*)m_pNative));
#endif
            }
        }

        public unsafe Point3d EndPoint
        {
            get
            {
#if __ACAD_
                return new Point3d(NativeHelpers.astGeomLineSeg3dGetEndPoint((AstGeomLineSeg3d*)m_pNative));
#else
                return new Point3d(NativeMethods.astGeomLineSeg3dGetEndPoint((AstGeomLineSeg3d*)m_pNative));
#endif
            }
        }

        unsafe public AstGeomLineSeg3d* Native
        {
            // access to m_pNative pointer 
            get
            {
                return (AstGeomLineSeg3d*)m_pNative;
            }
            set
            {
#if __ACAD_
                NativeHelpers.astGeomLineSeg3dTransfer((AstGeomLineSeg3d*)m_pNative, value);
#else
                NativeMethods.astGeomLineSeg3dTransfer((AstGeomLineSeg3d*)m_pNative, value);
#endif
            }
        }
    }
}
