/*
 * Declares fixed-size managed structs that match native geometry types. Their Assign and Reset
 * calls forward raw pointers to Module1 functions.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


/// <summary>
/// Size reserves 24 bytes even though only one long is declared, so copies and pointer arithmetic
/// cover the whole native object.
/// </summary>
[StructLayout( LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct AstGeomVector2d
{
	long data;

	[SpecialName]
	public unsafe static void Assign (AstGeomVector2d* A_0, AstGeomVector2d* A_1)
	{
		Module1.ctn (A_0, A_1);
	}

	[SpecialName]
	public unsafe static void Reset (AstGeomVector2d* A_0)
	{
		Module1.ctm (A_0);
	}
    
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct AstGeomVector3d
{
    long data;

    /// <summary>
    /// Both pointers are forwarded unchanged to Module1.csw.
    /// </summary>
    [SpecialName]
    public unsafe static void Assign(AstGeomVector3d* A_0, AstGeomVector3d* A_1)
    {
        Module1.csw(A_0, A_1);
    }

    [SpecialName]
    public unsafe static void Reset(AstGeomVector3d* A_0)
    {
        Module1.ctf(A_0);
    }
}
/// <summary>
/// Here 128 bytes are reserved around one double. This struct offers only Assign, with no Reset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
[UnsafeValueType]
internal struct AstGeomMatrix3d
{
    double data;

    [SpecialName]
    public unsafe static void Assign(AstGeomMatrix3d* A_0, AstGeomMatrix3d* A_1)
    {
        Module1.cws(A_0, A_1);
    }
}
