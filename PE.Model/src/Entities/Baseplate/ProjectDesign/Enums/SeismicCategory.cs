/*
 * Seismic categories C1 and C2; zero is the Unknown default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SeismicCategory
    {
        Unknown = 0,
        C1 = 1,
        C2 = 2
    }
}
