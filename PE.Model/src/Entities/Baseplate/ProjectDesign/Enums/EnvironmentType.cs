/*
 * Inside or outside environment choice, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum EnvironmentType
    {
        Unknown = 0,
        Inside = 1,
        Outside = 2
    }
}
