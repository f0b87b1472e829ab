/*
 * Seismic design approaches numbered 1 to 3, with Unknown at zero.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SeismicDesignType
    {
        Unknown = 0,
        Capacity = 1,
        Elastic = 2,
        DuctileAnchor = 3
    }
}
