/*
 * Menu kinds numbered 1 to 5 with no zero member, so default(MenuType) matches no named member.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum MenuType
    {
        Menu3D = 1,
        Menu2D = 2,
        LeftMenuProject = 3,
        RightMenuProject = 4,
        Menu3DRight = 5
    }
}
