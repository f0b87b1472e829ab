/*
 * Stiffener locations; None is zero and is therefore the default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StiffenerLocation
    {
        None = 0,
        All = 1,
        Front = 2,
        Rear = 3,
        Center = 4
    }
}
