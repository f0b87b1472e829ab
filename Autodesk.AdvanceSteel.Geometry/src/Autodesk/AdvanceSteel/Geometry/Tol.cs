namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed tolerance over its native value: the distance within which two points are equal and
    /// the allowance within which two directions are equal.
    /// </summary>
    public class Tol
    {
        internal unsafe AstGeomTol* m_pNative;

        public Tol() : this(1E-10, 1E-12)
        {
        }

        public unsafe Tol(double equalPoint, double equalVector)
        {
            m_pNative = (AstGeomTol*)NativeHeap.AllocBlock(sizeof(AstGeomTol));
            EqualPoint = equalPoint;
            EqualVector = equalVector;
        }

        unsafe ~Tol()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomTol* Native => m_pNative;

        public unsafe double EqualPoint { get => ((double*)m_pNative)[0]; set => ((double*)m_pNative)[0] = value; }

        public unsafe double EqualVector { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }
    }
}
