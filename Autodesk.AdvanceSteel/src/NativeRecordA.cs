/*
 * Fixed-size native-layout record whose reset is forwarded to a native ObjectsApiEntry call.
 */
using ASObjectsAPI;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Size=0x20), NativeCppClass]
internal struct NativeRecordA
{
    private long Pointer;
    [SpecialName]
    unsafe public static void Reset(NativeRecordA* target)
    {
        ObjectsApiEntry.ResetNativeRecordA(target);
    }
}
