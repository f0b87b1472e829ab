/*
 * Report paper sizes A4 or Letter, with Unknown at zero.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum PaperSize
    {
        Unknown = 0,
        A4 = 1,
        Letter = 2
    }
}
