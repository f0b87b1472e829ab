/*
 * Handrail beam span kinds; DoubleSpan is 3 and MultiSpan is 2, so numeric order differs from
 * declaration order.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HandrailBeamType
    {
        Unknown = 0,
        SingleSpan = 1,
        DoubleSpan = 3,
        MultiSpan = 2
    }
}
