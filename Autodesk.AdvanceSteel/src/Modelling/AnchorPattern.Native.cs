using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class AnchorPattern
    {
        /// <summary>
        /// A rectangular pattern whose corner anchors sit at ptStart and ptEnd (2 by 2 until Nx and
        /// Ny are set); vx and vy are the pattern's axes.
        /// </summary>
        public unsafe AnchorPattern(Point3d ptStart, Point3d ptEnd, Vector3d vx, Vector3d vy)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kAnchorPattern))
        {
            ObjectsApiEntry.PlacePattern(m_pFilerObject, ptStart.Native, ptEnd.Native, vx.Native, vy.Native);
        }

        /// <summary>
        /// A circular pattern around ptCenter (set Radius and NumberOfScrews).
        /// </summary>
        public unsafe AnchorPattern(Point3d ptCenter, Vector3d vx, Vector3d vy)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kAnchorPattern))
        {
            ObjectsApiEntry.PlacePattern(m_pFilerObject, ptCenter.Native, null, vx.Native, vy.Native);
        }

        /// <summary>
        /// The anchors' part name: standard, diameter and length, e.g. "HAS M20x300".
        /// </summary>
        public string AnchorPartName => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} M{1}x{2}", Standard, ScrewDiameter, ScrewLength);
    }

    public partial class FinitRectScrewBoltPattern
    {
        /// <summary>
        /// A rectangular bolt pattern whose corner bolts sit at ptStart and ptEnd.
        /// </summary>
        public unsafe FinitRectScrewBoltPattern(Point3d ptStart, Point3d ptEnd, Vector3d vx, Vector3d vy)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kFinitRectScrewBoltPattern))
        {
            ObjectsApiEntry.PlacePattern(m_pFilerObject, ptStart.Native, ptEnd.Native, vx.Native, vy.Native);
        }
    }

    public partial class CircleScrewBoltPattern
    {
        /// <summary>
        /// A circular bolt pattern around ptCenter.
        /// </summary>
        public unsafe CircleScrewBoltPattern(Point3d ptCenter, Vector3d vx, Vector3d vy)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kCircleScrewBoltPattern))
        {
            ObjectsApiEntry.PlacePattern(m_pFilerObject, ptCenter.Native, null, vx.Native, vy.Native);
        }
    }

    public partial class WeldPoint
    {
        /// <summary>
        /// A weld at ptCenter; vx and vy are its axes.
        /// </summary>
        public unsafe WeldPoint(Point3d ptCenter, Vector3d vx, Vector3d vy)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kWeldLevel))
        {
            ObjectsApiEntry.PlacePattern(m_pFilerObject, ptCenter.Native, null, vx.Native, vy.Native);
        }
    }
}
