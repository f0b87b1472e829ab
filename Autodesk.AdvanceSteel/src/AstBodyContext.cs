/*
 * Fixed-size native-layout value with copy and destruction both forwarded to native
 * ObjectsApiEntry calls instead of copying the private field in managed code.
 */
using ASObjectsAPI;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Size=0x58), NativeCppClass]
public struct AstBodyContext
{
    private long object8;
    [SpecialName]
    unsafe public static void CopyFrom(AstBodyContext* target, AstBodyContext* source)
    {
        ObjectsApiEntry.AssignBodyContext(target, source);
    }

    [SpecialName]
    unsafe public static void Destroy(AstBodyContext* target)
    {
        ObjectsApiEntry.DestroyBodyContext(target);
    }
}
