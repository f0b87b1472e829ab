/*
 * Load kinds from Static to Fire, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum LoadType
    {
        Unknown = 0,
        Static = 1,
        Seismic = 2,
        Fatigue = 3,
        Fire = 4
    }
}
