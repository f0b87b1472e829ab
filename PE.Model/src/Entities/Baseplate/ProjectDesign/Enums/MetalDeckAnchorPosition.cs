/*
 * Metal deck anchor positions; zero is the Unknown default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MetalDeckAnchorPosition
    {
        Unknown = 0,
        SoffitUpperFlute = 1,
        SoffitLowerFlute = 2,
        Top = 3
    }
}
