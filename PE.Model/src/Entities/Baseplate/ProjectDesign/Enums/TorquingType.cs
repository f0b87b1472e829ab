/*
 * Torquing kinds, manual or automatic, with zero meaning Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum TorquingType
    {
        Unknown = 0,
        Manual = 1,
        Automatic = 2
    }
}
