/*
 * Stiffener surfaces; None is zero, the default for an unset value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerSurface
    {
        None = 0,
        All = 1,
        Lower = 2,
        Upper = 3
    }
}
