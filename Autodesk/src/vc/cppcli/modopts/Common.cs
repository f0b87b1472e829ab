/*
 * Declares an empty ThisPointer class and an eight-byte sequential AString struct whose static
 * Destroy passes its pointer to Module1.mm.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace vc.cppcli.modopts
{
    internal class ThisPointer
    {
        public ThisPointer()
        {
        }
    }
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct AString
{
    private long m_data;

    [SpecialName]
    public static unsafe void Destroy(AString* value)
    {
        Module1.mm(value);
    }
}
