// Stand-in for the steel kernel's other native classes the managed layer holds pointers to.
public struct AstDerivedDocument { }

public struct WorkAreaHandlerCPP { }

namespace ASBodyRecipe
{
    public struct BodyRecipe { }
}

namespace ATL
{
    public struct JointDialogHandle { }

    public struct SteelModelJointDialogHandle { }
}
