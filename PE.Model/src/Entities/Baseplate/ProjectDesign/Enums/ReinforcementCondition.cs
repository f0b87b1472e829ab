/*
 * Reinforcement conditions A and B, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ReinforcementCondition
    {
        Unknown = 0,
        A = 1,
        B = 2
    }
}
