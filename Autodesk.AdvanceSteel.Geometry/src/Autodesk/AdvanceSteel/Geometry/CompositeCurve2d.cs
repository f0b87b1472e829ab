/*
 * Wraps a native composite two-dimensional curve behind the inherited m_pNative pointer. It
 * exposes one parameter conversion and the raw native pointer, and leaves all disposal to Curve2d.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class CompositeCurve2d : Curve2d
    {
        /// <summary>
        /// Forwards dParam and nNumCurves unchanged to Module1.qa and returns its result as is,
        /// with no checking on the managed side.
        /// </summary>
        public unsafe double GetLocalToGlobalParam(double dParam, int nNumCurves)
        {
            return Module1.qa((AstGeomCompositeCurve2d*) this.m_pNative, dParam, nNumCurves);
        }

        public unsafe AstGeomCompositeCurve2d* Native
        {
            get => (AstGeomCompositeCurve2d*)this.m_pNative;
            set => Module1.pz((AstGeomCompositeCurve2d*) this.m_pNative, value);
        }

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
