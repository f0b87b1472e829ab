/*
 * Steel guidelines with None at zero; 8 is unused, so IN is 9.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SteelGuideline
    {
        None = 0,
        EU = 1,
        AU = 2,
        ACI = 3,
        STO = 4,
        KR = 5,
        TW = 6,
        JP = 7,
        IN = 9
    }
}
