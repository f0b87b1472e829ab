/*
 * Stiffener weld kinds, ordinary or edge to edge, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerWeldType
    {
        Unknown = 0,
        Ordinary = 1,
        EdgeToEdge = 2
    }
}
