/*
 * Welding kinds; there is no Unknown member, so the zero default is Manual.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum WeldingType
    {
        Manual = 0,
        Machine = 1,
        AutomaticAndMachine = 2,
        Automatic = 3
    }
}
