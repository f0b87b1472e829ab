namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed 3x3 transformation of the plane over its native value (nine doubles, row by row); a
    /// new matrix is the identity.
    /// </summary>
    public class Matrix2d
    {
        internal unsafe AstGeomMatrix2d* m_pNative;

        public unsafe Matrix2d()
        {
            m_pNative = (AstGeomMatrix2d*)NativeHeap.AllocBlock(sizeof(AstGeomMatrix2d));
            double* d = (double*)m_pNative;
            d[0] = d[4] = d[8] = 1.0;
        }

        internal unsafe Matrix2d(AstGeomMatrix2d* pNative) : this()
        {
            NativeHeap.Copy(m_pNative, pNative, sizeof(AstGeomMatrix2d));
        }

        unsafe ~Matrix2d()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomMatrix2d* Native => m_pNative;

        public unsafe double this[int row, int col]
        {
            get => ((double*)m_pNative)[row * 3 + col];
            set => ((double*)m_pNative)[row * 3 + col] = value;
        }
    }
}
