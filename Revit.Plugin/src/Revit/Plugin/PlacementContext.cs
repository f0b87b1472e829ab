using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;

namespace Revit.Plugin
{
    /// <summary>
    /// What is placed at one selected element: the element's location point and rotation, and the
    /// baseplate and anchor pattern made for it.
    /// </summary>
    public class PlacementContext
    {
        private XYZ _location;
        private double _offset;
        private Plate _plate;
        private AnchorPattern _anchorPattern;

        public void SetLocation(XYZ location) => _location = location;

        public XYZ GetLocation() => _location;

        /// <summary>The element's rotation about its location point, in radians.</summary>
        public void SetOffset(double rotation) => _offset = rotation;

        public double GetOffset() => _offset;

        public void SetPlate(Plate plate) => _plate = plate;

        public Plate GetPlate() => _plate;

        public void SetAnchorPattern(AnchorPattern anchorPattern) => _anchorPattern = anchorPattern;

        public AnchorPattern GetAnchorPattern() => _anchorPattern;
    }
}
