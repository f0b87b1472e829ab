/*
 * Filled hole kinds; None (1) is separate from Unknown (0), the default value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum FilledHoleType
    {
        Unknown = 0,
        None = 1,
        ETAG = 2,
        SOFA = 3
    }
}
