using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Arrangement
{
    public partial class CircleArranger
    {
        /// <summary>
        /// nElements places evenly on a circle of dRadius around the origin of matLocal2ObjectCS.
        /// </summary>
        public unsafe CircleArranger(Matrix2d matLocal2ObjectCS, double dRadius, int nElements)
            : this(ObjectsApiEntry.NewArranger((int)eArrangerType.kCircle))
        {
            MatLocal2ObjectCS = matLocal2ObjectCS;
            Radius = dRadius;
            NumberOfElements = nElements;
        }
    }

    public partial class BoundedRectArranger
    {
        /// <summary>
        /// Fills a dWidth by dLength area: as many columns and rows as the spacings Dx and Dy
        /// allow (one of each until they are set).
        /// </summary>
        public unsafe BoundedRectArranger(double dWidth, double dLength)
            : this(ObjectsApiEntry.NewArranger((int)eArrangerType.kBounded))
        {
            Width = dWidth;
            Length = dLength;
        }
    }
}
