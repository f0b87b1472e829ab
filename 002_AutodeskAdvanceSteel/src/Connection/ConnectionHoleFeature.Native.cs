using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Connection
{
    public partial class ConnectionHoleFeature
    {
        /// <summary>
        /// The centre of the holes' pattern (stored with the feature's definition).
        /// </summary>
        public unsafe Point3d GetPatternCenter(bool bInWCS)
        {
            return new Point3d((AstGeomPoint3d*)ObjectsApiEntry.GetBlock(m_pFilerObject, "PatternCenter", sizeof(AstGeomPoint3d)));
        }
    }
}
