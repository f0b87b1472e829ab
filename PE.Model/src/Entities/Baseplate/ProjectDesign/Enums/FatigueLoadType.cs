/*
 * Fatigue load kinds, with Unknown as the zero default value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum FatigueLoadType
    {
        Unknown = 0,
        Pulsating = 1,
        Alternating = 2
    }
}
