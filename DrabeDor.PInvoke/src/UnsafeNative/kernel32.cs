/*
 * ANSI bindings to kernel32 for module paths, version data, movable global memory, string copying
 * and integer scaling. Global memory follows a fixed order: GlobalAlloc returns a handle,
 * GlobalLock turns it into an address that MoveMemory can copy into, and GlobalUnlock releases
 * that address before GlobalFree.
 */
using System;
using System.Runtime.InteropServices;


namespace DrabeDor.PInvoke.UnsafeNative
{
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class kernel32
    {
		/// <summary>
		/// lpFileName must already hold at least nSize characters. With hModule 0 it receives the
		/// running executable's path, and the return is the number of characters written.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileNameA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetModuleFileName(int hModule, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName, int nSize);
		/// <summary>
		/// The structure's size field must be set to its byte size before the call, or the call
		/// fails.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetVersionExA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetVersionEx(ref Structures.OSVERSIONINFO lpVersionInformation);
		[DllImport("kernel32.dll", EntryPoint = "GlobalAlloc", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GlobalAlloc(int wFlags, int dwBytes);
		[DllImport("kernel32.dll", EntryPoint = "GlobalFree", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GlobalFree(int hMem);
		[DllImport("kernel32.dll", EntryPoint = "GlobalLock", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GlobalLock(int hMem);
		[DllImport("kernel32.dll", EntryPoint = "GlobalUnlock", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GlobalUnlock(int hMem);
		[DllImport("kernel32.dll", EntryPoint = "lstrcatA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int lstrcat([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString1, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString2);
		[DllImport("kernel32.dll", EntryPoint = "lstrcpyA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int lstrcpy([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString1, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString2);
       
        /// <summary>
        /// Copies Length bytes between two native addresses; overlapping ranges are handled as by
        /// memmove.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern void MoveMemory(IntPtr strDest, IntPtr lpSource, int Length);

        /// <summary>
        /// Computes nNumber*nNumerator/nDenominator with a 64-bit intermediate and rounds the
        /// result: MulDiv(10, 96, 72) is 960/72 = 13.33, giving 13. A zero denominator or an
        /// overflow returns -1.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MulDiv", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
	}
}
