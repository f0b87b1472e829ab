/*
 * Masonry anchor positions on a wall, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MasonryAnchorPosition
    {
        Unknown = 0,
        FrontOfWall = 1,
        TopOfWall = 2,
        SideOfWall = 3
    }
}
