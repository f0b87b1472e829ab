/*
 * Stiffener shapes numbered 1 to 4, with Unknown at zero.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerShape
    {
        Unknown = 0,
        Rectangular = 1,
        Triangular = 2,
        Chamfered = 3,
        TriangularWithFlange = 4
    }
}
