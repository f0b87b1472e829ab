/*
 * Post-installed or cast-in installation, with Unknown at zero.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum InstallationType
    {
        Unknown = 0,
        PostInstalled = 1,
        CastIn = 2
    }
}
