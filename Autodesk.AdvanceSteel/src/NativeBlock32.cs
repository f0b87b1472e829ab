/*
 * Declares a 32-byte native block whose Release passes its address to Module1.btl.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct NativeBlock32
{
	[SpecialName]
	public unsafe static void Release(NativeBlock32* block)
	{
		Module1.btl(block);
	}

	private long storage;
}
