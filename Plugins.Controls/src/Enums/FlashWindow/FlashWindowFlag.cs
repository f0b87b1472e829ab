/*
 * Win32 window-flashing bit flags, combined with bitwise OR and cast to uint for the dwFlags field
 * of FlashWindowInfo.
 */
namespace Plugins.Controls.Enums.FlashWindow {
	/// <seealso href="https://msdn.microsoft.com/en-us/library/windows/desktop/ms679347(v=vs.85).aspx"/>
	#pragma warning disable S4200 // Native methods should be wrapped
	#pragma warning disable CA1008 // Enums should have zero value
	public enum FlashWindowFlag {
	#pragma warning restore CA1008 // Enums should have zero value
		FLASHW_STOP = 0,
		FLASHW_CAPTION = 0x00000001,
		FLASHW_TRAY = 0x00000002,
		/// <summary>
		/// Equals 1 | 2, caption plus tray.
		/// </summary>
		FLASHW_ALL = 0x00000003,
		FLASHW_TIMER = 0x00000004,
		FLASHW_TIMERNOFG = 0x0000000C,
	}
}
