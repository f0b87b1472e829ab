/*
 * Rotation direction; there is no Unknown member, so zero, and with it the default, is Clockwise.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum Orientation
    {
        Clockwise = 0,
        Counterclockwise = 1
    }
}
