/*
 * On-site test kinds, pullout or proof load, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum OnSiteTestType
    {
        Unknown = 0,
        Pullout = 1,
        ProofLoad = 2
    }
}
