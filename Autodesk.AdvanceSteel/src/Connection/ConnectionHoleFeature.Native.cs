using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Connection
{
    public partial class ConnectionHoleFeature
    {
        /// <summary>
        /// The centre of the holes' pattern (the origin of the feature's coordinate system).
        /// </summary>
        public unsafe Point3d GetPatternCenter(bool bInWCS)
        {
            return new Point3d((AstGeomPoint3d*)ObjectsApiEntry.GetBlock(m_pFilerObject, "PatternCenter", sizeof(AstGeomPoint3d)));
        }

        /// <summary>
        /// Where the holes go; the feature keeps a copy of the arranger it is given and hands out
        /// copies of its own.
        /// </summary>
        public unsafe Arranger Arranger
        {
            get => Arranger.GetArranger(Module1.dqj(ObjectsApiEntry.GetArranger(m_pFilerObject)));
            set => ObjectsApiEntry.SetArranger(m_pFilerObject, value.Native);
        }

        /// <summary>
        /// The hole made at each place (the feature keeps a copy, and hands out copies).
        /// </summary>
        public unsafe Hole Hole
        {
            get => new Hole((ASObjectsAPI.Hole*)ObjectsApiEntry.CopyObject(Kernel.Ptr(Kernel.Get(m_pFilerObject, "Hole"), 0)));
            set => Kernel.Set(m_pFilerObject, "Hole", Kernel.P(ObjectsApiEntry.CopyObject(value.Native)));
        }

        public unsafe double Depth
        {
            get => ObjectsApiEntry.GetDouble(m_pFilerObject, "Depth");
            set => Kernel.Set(m_pFilerObject, "Depth", value);
        }
    }
}
