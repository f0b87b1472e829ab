/*
 * Profile cross-section shapes numbered 1 to 13 without gaps, with zero as Unknown, the default
 * for an unset value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ProfileShapeType
    {
        Unknown = 0,
        Cylinder = 1,
        Bar = 2,
        I = 3,
        L = 4,
        Rectangular = 5,
        Pipe = 6,
        SquareBar = 7,
        SquareHollow = 8,
        T = 9,
        U = 10,
        Z = 11,
        DoubleBar = 12,
        CrossBeam = 13
    }
}
