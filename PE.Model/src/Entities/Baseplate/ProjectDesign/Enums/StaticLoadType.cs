/*
 * Static load input as design or characteristic values, with zero meaning Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum StaticLoadType
    {
        Unknown = 0,
        Design = 1,
        Characteristic = 2
    }
}
