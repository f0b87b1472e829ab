/*
 * Two anchor pattern shapes; Rectangular is the zero default value.
 */
namespace PE.Model.Common.Pattern
{
    public enum PatternType
    {
        Rectangular,
        Circular
    }
}
