/*
 * Opaque block whose contents only native code interprets; InitializeNative passes its address to
 * Module1.jk.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Reserves 32 bytes although only the 8-byte storage field is declared, so the pointer given to
/// InitializeNative must cover the full size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=32)]
[NativeCppClass]
public struct NativeHandle
{
  private long storage;

  [SpecialName]
  public static unsafe void InitializeNative(
    NativeHandle* handle)
  {
    Module1.jk(handle);
  }
}
