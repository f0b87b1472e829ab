using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class StraightBeam
    {
        /// <summary>
        /// A straight beam of the given section from ptStart to ptEnd; vOrientation gives the
        /// direction of the section's y axis.
        /// </summary>
        public unsafe StraightBeam(string sectionName, Point3d ptStart, Point3d ptEnd, Vector3d vOrientation)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kStraightBeam))
        {
            SetStartEndPoints(ptStart, ptEnd);
            ObjectsApiEntry.SetText(m_pFilerObject, "SectionName", sectionName);
            Kernel.Set(m_pFilerObject, "Orientation", Kernel.Snap(vOrientation.Native, sizeof(AstGeomVector3d)));
        }
    }
}
