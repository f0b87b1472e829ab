/*
 * Base plate shapes; None is 7 and Parallelogram is 8, so None is neither zero nor Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum PlateShape
    {
        Unknown = 0,
        Rectangular = 1,
        Circular = 2,
        Triangular = 3,
        Hexagonal = 4,
        Diamond = 5,
        Custom = 6,
        None = 7,
        Parallelogram = 8
    }

}
