/*
 * Report kinds Long, Short and Detailed, with zero as Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ReportType
    {
        Unknown = 0,
        Long = 1,
        Short = 2,
        Detailed = 3
    }
}
