/*
 * Seismic displacement sources, including Custom, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SeismicDisplacementsType
    {
        Unknown = 0,
        ETA = 1,
        TR045 = 2,
        Custom = 3
    }
}
