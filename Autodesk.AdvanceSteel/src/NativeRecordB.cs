/*
 * Fixed-size native-layout record whose release is forwarded to a native ObjectsApiEntry call.
 */
using ASObjectsAPI;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size=0x20), NativeCppClass]
internal struct NativeRecordB
{
    private long Pointer;
    [SpecialName]
    unsafe public static void Release(NativeRecordB* target)
    {
        ObjectsApiEntry.ReleaseNativeRecordB(target);
    }
}
