using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Plugins.Controls.Enums.FlashWindow;
using Plugins.Controls.Structures.FlashWindow;

namespace Plugins.Controls.Helpers {
	/// <summary>
	/// Flashes the window that holds a control until it comes to the foreground.
	/// </summary>
	public static class FlashWindowHelper {
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool FlashWindowEx(ref FlashWindowInfo pwfi);

		public static bool FlashApplicationWindow(Window window) {
			// FLASHW_TIMERNOFG keeps flashing until the window is in the foreground; dwTimeout 0
			// uses the cursor blink rate.
			var info = new FlashWindowInfo {
				hwnd = new WindowInteropHelper(window).Handle,
				dwFlags = (uint)(FlashWindowFlag.FLASHW_ALL | FlashWindowFlag.FLASHW_TIMERNOFG),
				uCount = uint.MaxValue,
				dwTimeout = 0
			};
			// cbSize must hold the marshalled size of the structure, so it is set once the struct
			// exists.
			info.cbSize = Convert.ToUInt32(Marshal.SizeOf(info));
			return FlashWindowEx(ref info);
		}
	}
}
