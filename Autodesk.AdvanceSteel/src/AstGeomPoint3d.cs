/*
 * Sequential 24-byte value type laid out for native code, whose CopyNative and InitializeNative
 * hooks pass raw pointers straight on to Module1.csn and Module1.cst.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct AstGeomPoint3d
{
    private double data;
	[System.Runtime.CompilerServices.SpecialName]
    public static unsafe void CopyNative(AstGeomPoint3d* A_0, AstGeomPoint3d* A_1)
    {
        Module1.csn(A_0, A_1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void InitializeNative(AstGeomPoint3d* A_0)
    {
        Module1.cst(A_0);
    }
}
