/*
 * Fastening option choices; an unassigned field holds zero, which is Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum FasteningOption
    {
        Unknown = 0,
        Pre = 1,
        Through = 2
    }
}
