/*
 * Hole moisture states from Dry to Submerged, with zero meaning Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HoleType
    {
        Unknown = 0,
        Dry = 1,
        Wet = 2,
        WaterFilled = 3,
        Submerged = 4
    }
}
