/*
 * Masonry use categories DD, WD and WW, with zero as Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MasonryUseCategory
    {
        Unknown = 0,
        DD = 1,
        WD = 2,
        WW = 3
    }
}
