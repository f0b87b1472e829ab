/*
 * Fixed-size native-layout identifier with copy and destruction both forwarded to native
 * ObjectsApiEntry calls instead of copying the private field in managed code.
 */
using ASObjectsAPI;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Size=40), NativeCppClass]
internal struct AstDbObjectId
{
    private long m_id;
    [SpecialName]
    unsafe public static void CopyFrom(AstDbObjectId* target, AstDbObjectId* source)
    {
        ObjectsApiEntry.AssignDbObjectId(target, source);
    }

    [SpecialName]
    unsafe public static void Destroy(AstDbObjectId* target)
    {
        ObjectsApiEntry.DestroyDbObjectId(target);
    }
}
