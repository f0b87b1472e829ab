namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Managed description of how a polyline runs from one vertex to the next, over its native
    /// value: the kind, the arc's radius, centre and the arc's plane normal.
    /// </summary>
    public class VertexInfo
    {
        /// <summary>
        /// AsVertCircCenter: the vertex is the centre of a full circle or of an arc.
        /// </summary>
        public enum VertexInfoType
        {
            AsVertStraight,
            AsVertArc,
            AsVertCircCenter
        }

        internal unsafe AstGeomVertexInfo* m_pNative;

        public unsafe VertexInfo()
        {
            m_pNative = (AstGeomVertexInfo*)NativeHeap.AllocBlock(sizeof(AstGeomVertexInfo));
        }

        public VertexInfo(VertexInfoType type, double radius, Point3d center, Vector3d normal) : this()
        {
            Type = type;
            Radius = radius;
            Center = center;
            Normal = normal;
        }

        internal unsafe VertexInfo(AstGeomVertexInfo* pNative) : this()
        {
            NativeHeap.Copy(m_pNative, pNative, sizeof(AstGeomVertexInfo));
        }

        unsafe ~VertexInfo()
        {
            NativeHeap.FreeBlock(m_pNative);
        }

        internal unsafe AstGeomVertexInfo* Native => m_pNative;

        public unsafe VertexInfoType Type
        {
            get => (VertexInfoType)(int)((double*)m_pNative)[0];
            set => ((double*)m_pNative)[0] = (int)value;
        }

        public unsafe double Radius { get => ((double*)m_pNative)[1]; set => ((double*)m_pNative)[1] = value; }

        public unsafe Point3d Center
        {
            get { double* d = (double*)m_pNative; return new Point3d(d[2], d[3], d[4]); }
            set { double* d = (double*)m_pNative; d[2] = value.x; d[3] = value.y; d[4] = value.z; }
        }

        public unsafe Vector3d Normal
        {
            get { double* d = (double*)m_pNative; return new Vector3d(d[5], d[6], d[7]); }
            set { double* d = (double*)m_pNative; d[5] = value.x; d[6] = value.y; d[7] = value.z; }
        }
    }
}
