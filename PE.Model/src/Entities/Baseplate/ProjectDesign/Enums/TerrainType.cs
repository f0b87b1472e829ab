/*
 * Terrain kinds; zero is NotRelevant, so an unset value reads as NotRelevant.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum TerrainType
    {
        NotRelevant = 0,
        UpwindCliff = 1,
        DownwindCliff = 2,
        UpwindHill = 3,
        DownwindHill = 4
    }
}
