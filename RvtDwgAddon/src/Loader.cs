/*
 * Declares P/Invoke bindings: ANSI LoadLibrary and GetProcAddress from Kernel32, and two
 * int-returning exports of ASRealDWGLoaderMgd.dll, LoadAdvanceSteel and SetupEnvironmentForRevit.
 */
using System;
using System.Runtime.InteropServices;

namespace RvtDwgAddon
{
  class Loader
  {
    [DllImport("Kernel32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "LoadLibrary")]
    private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpFileName);
    [DllImport("Kernel32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall, EntryPoint = "GetProcAddress")]
    private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

    #region Entry Points
    /// <summary>
    /// The bool argument marshals by default as a 4-byte Win32 BOOL, and the DLL is resolved on the
    /// first call.
    /// </summary>
    [DllImport("ASRealDWGLoaderMgd.dll")]
    internal static extern int LoadAdvanceSteel(bool bSetupHostApp);

    [DllImport("ASRealDWGLoaderMgd.dll")]
    internal static extern int SetupEnvironmentForRevit();
    #endregion
  }
}
