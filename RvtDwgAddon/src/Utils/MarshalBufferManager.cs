using System;
using System.Runtime.InteropServices;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// An unmanaged buffer for the data the host passes by pointer (model data, task data, graphics
    /// history); freed when disposed.
    /// </summary>
    internal class MarshalBufferManager : IDisposable
    {
        internal IntPtr Buffer { get; private set; }
        internal int BufferSize { get; private set; }

        internal MarshalBufferManager(int size)
        {
            BufferSize = Math.Max(size, 0);
            Buffer = Marshal.AllocHGlobal(Math.Max(BufferSize, 1));
        }

        internal MarshalBufferManager(byte[] bytes)
        {
            BufferSize = bytes != null ? bytes.Length : 0;
            Buffer = Bytes2Buffer(bytes ?? new byte[0]);
        }

        internal byte[] GetBytes()
        {
            return Buffer2Bytes(Buffer, BufferSize);
        }

        /// <summary>
        /// Copies the bytes to a new unmanaged buffer; the receiver frees it with Free.
        /// </summary>
        internal static IntPtr Bytes2Buffer(byte[] bytes)
        {
            IntPtr buffer = Marshal.AllocHGlobal(Math.Max(bytes.Length, 1));
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            return buffer;
        }

        internal static byte[] Buffer2Bytes(IntPtr buffer, int size)
        {
            byte[] bytes = new byte[Math.Max(size, 0)];
            if (buffer != IntPtr.Zero && size > 0)
                Marshal.Copy(buffer, bytes, 0, size);
            return bytes;
        }

        internal static void Free(IntPtr buffer)
        {
            Marshal.FreeHGlobal(buffer);
        }

        public void Dispose()
        {
            if (Buffer != IntPtr.Zero)
            {
                Free(Buffer);
                Buffer = IntPtr.Zero;
            }
        }
    }
}
