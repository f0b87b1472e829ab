/*
 * Hole condition cases One and Two, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HoleCondition
    {
        Unknown = 0,
        One = 1,
        Two = 2
    }
}
