/*
 * Stiffener layouts prefixed by profile shape; the numbers skip 10, 11, 14, 16, 25, 26, 29 and 31,
 * so a value cannot be found by counting members. One None layout per shape, from Cylinder through
 * T, fills the block 35 to 44, and zero is Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerLayout
    {
        Unknown = 0,
        CylinderEightPoints = 1,
        CylinderFourPoints = 2,
        CylinderSixPoints = 3,
        PipeEightPoints = 4,
        PipeFourPoints = 5,
        PipeSixPoints = 6,
        IAll = 7,
        ISides = 8,
        ITop = 9,
        SquareBarLeft = 12,
        SquareBarSides = 13,
        SquareHollowAll = 15,
        SquareHollowTop = 17,
        SquareHollowBoth = 18,
        SquareHollowSides = 19,
        UAll = 20,
        ULeft = 21,
        URight = 22,
        USides = 23,
        UTop = 24,
        BarLeft = 27,
        BarSides = 28,
        RectangularAll = 30,
        RectangularTop = 32,
        RectangularBoth = 33,
        RectangularSides = 34,
        /// <summary>
        /// L and T shapes appear only here, as LNone and TNone, and have no other layout.
        /// </summary>
        CylinderNone = 35,
        PipeNone = 36,
        INone = 37,
        SquareBarNone = 38,
        SquareHollowNone = 39,
        UNone = 40,
        BarNone = 41,
        RectangularNone = 42,
        LNone = 43,
        TNone = 44
    }
}
