using System;
using Plugins.Controls.Enums.FlashWindow;

namespace Plugins.Controls.Structures.FlashWindow {
	// https://msdn.microsoft.com/en-us/library/windows/desktop/ms679348(v=vs.85).aspx
	public struct FlashWindowInfo {

		/// <summary>
		///     The size of the structure in bytes
		/// </summary>
		public uint cbSize;

		/// <summary>
		///     A handle to the window to be flashed.  The window can be either opened or minimized.
		/// </summary>
		public IntPtr hwnd;

		/// <summary>
		///     The flash status.
		/// </summary>
		/// <see cref="FlashWindowFlag"/>
		/// <seealso href="https://msdn.microsoft.com/en-us/library/windows/desktop/ms679347(v=vs.85).aspx"/>
		public uint dwFlags;

		/// <summary>
		///     The number of times to flash the window.
		/// </summary>
		public uint uCount;

		/// <summary>
		///     The rate at which the window is to be flashed, in milliseconds. If <c>dwTimeout</c> is zero, the function uses
		///     the default cursor blink rate.
		/// </summary>
		public uint dwTimeout;

	}
}
