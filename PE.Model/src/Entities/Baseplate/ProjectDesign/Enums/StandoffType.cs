/*
 * Standoff kinds; None (1) is separate from Unknown (0), the default value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StandoffType
    {
        Unknown = 0,
        None = 1,
        WithoutClamping = 2,
        WithClamping = 3,
        WithGrouting = 4,
        WithPlaster = 5
    }
}
