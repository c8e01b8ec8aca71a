/*
 * Binds SHGetFolderPathA, which writes a special folder's path into lpszPath, a buffer of at least
 * 260 characters, and returns 0 on success.
 */
using System.Runtime.InteropServices;

namespace DrabeDor.PInvoke.UnsafeNative
{
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class shfolder
    {
		[DllImport("shfolder.dll", EntryPoint = "SHGetFolderPathA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SHGetFolderPath(int hWndOwner, int nFolder, int hToken, int dwReserved, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszPath);
	}
}
