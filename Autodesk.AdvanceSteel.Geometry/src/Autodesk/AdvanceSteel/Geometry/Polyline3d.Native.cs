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

        unsafe public Polyline3d(Polyline3d polyline) : this()
        {
            mg.astgeomPolyline3d_assign(m_pNative, polyline.m_pNative);
        }

        /// <summary>
        /// The centre of the area the closed polyline encloses.
        /// </summary>
        unsafe public Point3d GravityCenter => new Point3d(mg.astgeomPolyline3d_gravityCenter(m_pNative));

        /// <summary>
        /// The points where the two polylines' edges cross or touch.
        /// </summary>
        unsafe public void IntersectWith(Polyline3d polyline, out Point3d[] points)
        {
            points = GeInteropServices.MgdPointArray(mg.astgeomPolyline3d_intersectWith(m_pNative, polyline.m_pNative));
        }

        /// <summary>
        /// True when the other polyline lies inside this one without touching its edges.
        /// </summary>
        unsafe public bool IsDisjointInside(Polyline3d polyline)
        {
            return mg.astgeomPolyline3d_isDisjointInside(m_pNative, polyline.m_pNative);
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
