/*
 * Ways the embedment depth is chosen; the zero default is Unknown, not either mode.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum EmbedmentDepthOptimizationType
    {
        Unknown = 0,
        Optimized = 1,
        UserSelected = 2
    }
}
