/*
 * Binds DeviceCapabilitiesA. Called with IntPtr.Zero for lpOutput, it returns the number of
 * entries needed to size a buffer for a second call, or -1 on failure.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeDor.PInvoke.UnsafeNative
{
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class winspool
    {
		[DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int DeviceCapabilities([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpsDeviceName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpPort, int iIndex, IntPtr lpOutput, IntPtr lpDevMode);
	}
}
