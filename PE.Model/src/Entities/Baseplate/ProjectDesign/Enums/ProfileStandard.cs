/*
 * Profile standards numbered 1 to 11 without gaps; zero is Unknown, the value an unset field
 * holds.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ProfileStandard
    {
        Unknown = 0,
        EU = 1,
        AISC = 2,
        AU = 3,
        RU = 4,
        BS = 5,
        KR = 6,
        TW = 7,
        JP = 8,
        IN = 9,
        TH = 10,
        CL = 11
    }
}
