/*
 * Fire exposure counts as named cases, with zero meaning Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum FireExposure
    {
        Unknown = 0,
        One = 1,
        MoreThanOne = 2
    }
}
