/*
 * Handrail application kinds; Unknown is zero and the four named cases run from 1 to 4.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HandrailApplicationType
    {
        Unknown = 0,
        ConcretePlate = 1,
        Balustrade = 2,
        Stairs = 3,
        BalustradeOnStairs = 4
    }
}
