/*
 * Joint material choices M9 and M20, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum JointMaterial
    {
        Unknown = 0,
        M9 = 1,
        M20 = 2
    }
}
