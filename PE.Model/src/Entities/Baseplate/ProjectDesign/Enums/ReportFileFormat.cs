/*
 * Report output formats from Pdf to Tiff, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum ReportFileFormat
    {
        Unknown = 0,
        Pdf = 1,
        Bmp = 2,
        Jpg = 3,
        Png = 4,
        Tiff = 5
    }
}
