/*
 * Edge reinforcement options, with Unknown at zero, so an unset value reads as Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum EdgeReinforcement
    {
        Unknown = 0,
        None = 1,
        Straight = 2,
        StraightCloseMesh = 3
    }
}
