/*
 * Reads the wall's two linear end points from the blocks stored as "LinearStart" and "LinearEnd",
 * reading each at the size of one AstGeomPoint3d and wrapping it as a Point3d.
 */
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class Wall
    {
        public unsafe void GetLinearEnds(out Point3d ptStart, out Point3d ptEnd, bool bVerticalEnds)
        {
            ptStart = new Point3d((AstGeomPoint3d*)ObjectsApiEntry.GetBlock(m_pFilerObject, "LinearStart", sizeof(AstGeomPoint3d)));
            ptEnd = new Point3d((AstGeomPoint3d*)ObjectsApiEntry.GetBlock(m_pFilerObject, "LinearEnd", sizeof(AstGeomPoint3d)));
        }
    }
}
