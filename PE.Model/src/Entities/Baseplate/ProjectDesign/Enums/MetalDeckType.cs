/*
 * Metal deck types numbered 1 to 3, with zero meaning Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MetalDeckType
    {
        Unknown = 0,
        WDeckType1 = 1,
        WDeckType2 = 2,
        BDeck = 3
    }
}
