/*
 * Calculate all load combinations or a single one; zero means Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum LoadCombinationsCalculationType
    {
        Unknown = 0,
        All = 1,
        Single = 2
    }
}
