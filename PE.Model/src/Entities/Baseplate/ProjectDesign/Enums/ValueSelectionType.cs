/*
 * Predefined or custom value choice, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ValueSelectionType
    {
        Unknown = 0,
        Predefined = 1,
        Custom = 2
    }
}
