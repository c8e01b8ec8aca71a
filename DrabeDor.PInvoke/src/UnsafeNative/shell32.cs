/*
 * ANSI bindings to the shell for the folder picker, for turning its item ID list into a path, and
 * for opening files.
 */
using System.Runtime.InteropServices;

namespace DrabeDor.PInvoke.UnsafeNative
{
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class shell32
    {
		/// <summary>
		/// Returns the item ID list pointer as an int, or 0 on cancel. SHGetPathFromIDList writes
		/// its path into a buffer the caller has sized to at least 260 characters.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHBrowseForFolder", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SHBrowseForFolder(ref Structures.BrowseInfo lpbi);
		/// <summary>
		/// A return above 32 means success.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "ShellExecuteA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int ShellExecute(int hwnd, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpOperation, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFile, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpParameters, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpDirectory, int nShowCmd);
		[DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDList", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SHGetPathFromIDList(int pidList, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer);
	}
}
