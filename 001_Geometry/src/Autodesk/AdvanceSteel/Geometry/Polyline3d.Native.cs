namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>
    /// Creation and release of the native polyline this wrapper owns.
    /// </summary>
    public partial class Polyline3d
    {
        unsafe public Polyline3d()
        {
            m_pNative = mg.astgeomPolyline3d_create();
        }

        /// <summary>
        /// A polyline through the given vertices, straight from one to the next.
        /// </summary>
        unsafe public Polyline3d(Point3d[] vertices, VertexInfo[] vertexInfo, bool bClosed, bool bReinitialize) : this()
        {
            void* points = mg.astgeomList_create();
            GeInteropServices.Point3dArray(vertices, points);
            mg.astgeomPolyline3d_setVertices(m_pNative, points);
            if (vertexInfo != null)
                for (int i = 0; i < vertexInfo.Length; i++)
                    mg.astgeomPolyline3d_setVertexInfoAt(m_pNative, i, vertexInfo[i].Native);
            mg.astgeomPolyline3d_setClosed(m_pNative, bClosed);
            if (bReinitialize)
                Reinitialize();
        }

        internal unsafe Polyline3d(AstGeomPolyline3d* pNative) : this()
        {
            mg.astgeomPolyline3d_assign(m_pNative, pNative);
        }

        unsafe private void Release()
        {
            mg.astgeomPolyline3d_delete(m_pNative);
            m_pNative = null;
        }
    }
}
