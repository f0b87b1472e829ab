using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class CompositeCurve3d : Curve3d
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

        unsafe public double GetLocalToGlobalParam(double dParam, int nNumCurves)
        {
#if __ACAD_
            return NativeHelpers.astGeomCompositeCurve3dGetLocalToGlobalParam((AstGeomCompositeCurve3d*)m_pNative, dParam, nNumCurves);
#else
            return NativeMethods.astGeomCompositeCurve3dGetLocalToGlobalParam((AstGeomCompositeCurve3d*)m_pNative, dParam, nNumCurves);
#endif
        }

        unsafe public AstGeomCompositeCurve3d* Native
        {
            // access to m_pNative pointer 
            get
            {
                return (AstGeomCompositeCurve3d*)m_pNative;
            }
            set
            {
#if __ACAD_
                NativeHelpers.astGeomCompositeCurve3dTransfer((AstGeomCompositeCurve3d*)m_pNative, value);
#else
                NativeMethods.astGeomCompositeCurve3dTransfer((AstGeomCompositeCurve3d*)m_pNative, value);
#endif
            }
        }
    }
}
