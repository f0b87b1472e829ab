/*
 * Masonry base material kinds numbered 1 to 6; zero is Unknown, the value an unset field holds.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MasonryJALLALIABaseMaterial
    {
        Unknown = 0,
        GroutFilledCmu = 1,
        HollowBrick = 2,
        HollowCmu = 3,
        MultiWytheUrm = 4,
        MultiWytheSolidBrick = 5,
        MultiWytheHollowBrick = 6
    }
}
