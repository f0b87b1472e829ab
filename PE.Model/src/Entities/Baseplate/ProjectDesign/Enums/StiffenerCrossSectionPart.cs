/*
 * Stiffener cross-section parts; None is zero, so it is the default value.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerCrossSectionPart
    {
        None = 0,
        All = 1,
        Flanges = 2,
        Webs = 3,
        TopFlange1 = 4,
        BottomFlange1 = 5,
        Web1 = 6,
        Web2 = 7
    }
}
