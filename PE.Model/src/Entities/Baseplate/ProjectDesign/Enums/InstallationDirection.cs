/*
 * Installation directions; zero is Unknown, the default for an unset value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum InstallationDirection
    {
        Unknown = 0,
        Horizontal = 1,
        VerticalDownwards = 2,
        VerticalUpwards = 3
    }
}
