/*
 * Handrail fastening positions numbered 1 to 6, with zero kept for the Unknown default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HandrailFasteningType
    {
        Unknown = 0,
        Top = 1,
        Outer = 2,
        Inner = 3,
        Bottom = 4,
        AngledOuter = 5,
        AngledInner = 6
    }
}
