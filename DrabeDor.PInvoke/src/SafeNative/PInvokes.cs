/*
 * Exposes Win32 registry, GDI drawing, memory, shell, folder-path, window, clipboard and
 * printer-capability calls as static methods in SafeNative, each forwarding to the same-named
 * method in UnsafeNative. Handles and pointers travel as 32-bit ints, and most wrappers return the
 * native int result untouched. MoveMemory and the DeviceCapabilities overloads do their own
 * marshaling: each allocates or pins memory, runs the native call, reads back what it needs and
 * releases the memory in a finally block. Structures holds the layouts passed by ref; BITMAPINFO
 * and OSVERSIONINFO allocate their inline arrays through CreateInstance, because a default value
 * leaves them null.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.InteropServices;

namespace DrabeDor.PInvoke.SafeNative
{
	/// <summary>
	/// Registry wrappers that hand strings by ref to the ANSI entry points declared below, so
	/// native changes to a string buffer come back to the caller.
	/// </summary>
	public static class advapi32
	{
		/// <summary>
		/// The new key handle comes back through phkResult, and the return value is the registry
		/// status code, where 0 means success.
		/// </summary>
		public static int RegCreateKey(int hKey, ref string lpSubKey, ref int phkResult)
		{
			return UnsafeNative.advapi32.RegCreateKey(hKey, ref lpSubKey, ref phkResult);
		}

		/// <summary>
		/// cbData is forwarded unchanged, so the caller must supply the data length.
		/// </summary>
		public static int RegSetValue(int hKey, ref string lpSubKey, int dwType, ref string lpData, int cbData)
		{
			return UnsafeNative.advapi32.RegSetValue(hKey, ref lpSubKey, dwType, ref lpData, cbData);
		}

	}

	/// <summary>
	/// GDI wrappers; device contexts, bitmaps, pens, brushes and fonts are all passed as int
	/// handles.
	/// </summary>
	public static class gdi32
	{
		public static int Arc(int hdc, int X1, int Y1, int X2, int Y2, int X3, int Y3, int X4, int Y4)
		{
			return UnsafeNative.gdi32.Arc(hdc, X1, Y1, X2, Y2, X3, Y3, X4, Y4);
		}

		public static int BitBlt(int hDestDC, int X, int Y, int nWidth, int nHeight, int hSrcDC, int xSrc, int ySrc, int dwRop)
		{
			return UnsafeNative.gdi32.BitBlt(hDestDC, X, Y, nWidth, nHeight, hSrcDC, xSrc, ySrc, dwRop);
		}

		public static int CloseEnhMetaFile(int hdc)
		{
			return UnsafeNative.gdi32.CloseEnhMetaFile(hdc);
		}

		/// <summary>
		/// Pass the original device context, not a memory DC made by CreateCompatibleDC, or the
		/// bitmap comes out monochrome.
		/// </summary>
		public static int CreateCompatibleBitmap(int hdc, int nWidth, int nHeight)
		{
			return UnsafeNative.gdi32.CreateCompatibleBitmap(hdc, nWidth, nHeight);
		}

		public static int CreateCompatibleDC(int hdc)
		{
			return UnsafeNative.gdi32.CreateCompatibleDC(hdc);
		}

		public static int CreateDIBitmap(int hdc, ref UnsafeNative.Structures.BITMAPINFOHEADER lpInfoHeader, int dwUsage, ref int lpInitBits, ref UnsafeNative.Structures.BITMAPINFO lpInitInfo, int wUsage)
		{
			return UnsafeNative.gdi32.CreateDIBitmap(hdc, ref lpInfoHeader, dwUsage, ref lpInitBits, ref lpInitInfo, wUsage);
		}

		/// <summary>
		/// The returned metafile DC is ended with CloseEnhMetaFile, whose handle is later released
		/// with DeleteEnhMetaFile.
		/// </summary>
		public static int CreateEnhMetaFile(int hdcRef, ref string lpFileName, ref UnsafeNative.Structures.RectDef lpRect, ref string lpDescription)
		{
			return UnsafeNative.gdi32.CreateEnhMetaFile(hdcRef, ref lpFileName, ref lpRect, ref lpDescription);
		}

		public static int CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, int fdwItalic, int fdwUnderline, int fdwStrikeOut, int fdwCharSet, int fdwOutputPrecision, int fdwClipPrecision, int fdwQuality, int fdwPitchAndFamily, ref string lpszFace)
		{
			return UnsafeNative.gdi32.CreateFont(nHeight, nWidth, nEscapement, nOrientation, fnWeight, fdwItalic, fdwUnderline, fdwStrikeOut, fdwCharSet, fdwOutputPrecision, fdwClipPrecision, fdwQuality, fdwPitchAndFamily, ref lpszFace);
		}

		public static int CreatePen(int nPenStyle, int nWidth, int crColor)
		{
			return UnsafeNative.gdi32.CreatePen(nPenStyle, nWidth, crColor);
		}

		public static int CreateSolidBrush(int crColor)
		{
			return UnsafeNative.gdi32.CreateSolidBrush(crColor);
		}

		public static int DeleteDC(int hdc)
		{
			return UnsafeNative.gdi32.DeleteDC(hdc);
		}

		public static int DeleteEnhMetaFile(int hemf)
		{
			return UnsafeNative.gdi32.DeleteEnhMetaFile(hemf);
		}

		/// <summary>
		/// An object still selected into a DC should first be swapped out with SelectObject before
		/// it is deleted.
		/// </summary>
		public static int DeleteObject(int hObject)
		{
			return UnsafeNative.gdi32.DeleteObject(hObject);
		}

		public static int Ellipse(int hdc, int X1, int Y1, int X2, int Y2)
		{
			return UnsafeNative.gdi32.Ellipse(hdc, X1, Y1, X2, Y2);
		}

		public static int GetDeviceCaps(int hdc, int nIndex)
		{
			return UnsafeNative.gdi32.GetDeviceCaps(hdc, nIndex);
		}

		/// <summary>
		/// lpBits is declared ref but forwarded without ref, so only the array object passed in
		/// reaches the native call and the caller's variable is never replaced.
		/// </summary>
		public static int GetDIBits(int aHDC, int hBitmap, int nStartScan, int nNumScans, ref byte[] lpBits, ref UnsafeNative.Structures.BITMAPINFOHEADER lpbi, int wUsage)
		{
			return UnsafeNative.gdi32.GetDIBits(aHDC, hBitmap, nStartScan, nNumScans, lpBits, ref lpbi, wUsage);
		}

		public static int GetPixel(int hdc, int X, int Y)
		{
			return UnsafeNative.gdi32.GetPixel(hdc, X, Y);
		}

		public static int GetStockObject(int nIndex)
		{
			return UnsafeNative.gdi32.GetStockObject(nIndex);
		}

		/// <summary>
		/// cbString is forwarded as given rather than taken from lpsz, so the caller sets how many
		/// characters are measured.
		/// </summary>
		public static int GetTextExtentPoint32(int hdc, ref string lpsz, int cbString, ref UnsafeNative.Structures.TEXT_SIZE_DEF lpSize)
		{
			return UnsafeNative.gdi32.GetTextExtentPoint32(hdc, ref lpsz, cbString, ref lpSize);
		}

		public static int LineTo(int hdc, int X, int Y)
		{
			return UnsafeNative.gdi32.LineTo(hdc, X, Y);
		}

		/// <summary>
		/// The previous current position is written into lpPoint.
		/// </summary>
		public static int MoveToEx(int hdc, int X, int Y, ref UnsafeNative.Structures.POINTAPI lpPoint)
		{
			return UnsafeNative.gdi32.MoveToEx(hdc, X, Y, ref lpPoint);
		}

		public static int Rectangle(int hdc, int X1, int Y1, int X2, int Y2)
		{
			return UnsafeNative.gdi32.Rectangle(hdc, X1, Y1, X2, Y2);
		}

		/// <summary>
		/// Returns the object previously selected into hdc, which is what a caller selects back
		/// before deleting its own object.
		/// </summary>
		public static int SelectObject(int hdc, int hObject)
		{
			return UnsafeNative.gdi32.SelectObject(hdc, hObject);
		}

		public static int SetBkMode(int hdc, int nBkMode)
		{
			return UnsafeNative.gdi32.SetBkMode(hdc, nBkMode);
		}

		public static int SetMapMode(int hdc, int nMapMode)
		{
			return UnsafeNative.gdi32.SetMapMode(hdc, nMapMode);
		}

		public static int SetPixel(int hdc, int X, int Y, int crColor)
		{
			return UnsafeNative.gdi32.SetPixel(hdc, X, Y, crColor);
		}

		public static int SetROP2(int hdc, int nDrawMode)
		{
			return UnsafeNative.gdi32.SetROP2(hdc, nDrawMode);
		}

		public static int SetTextAlign(int hdc, int wFlags)
		{
			return UnsafeNative.gdi32.SetTextAlign(hdc, wFlags);
		}

		/// <summary>
		/// As with GetTextExtentPoint32, nCount comes from the caller and is not derived from
		/// lpString.
		/// </summary>
		public static int TextOut(int hdc, int X, int Y, ref string lpString, int nCount)
		{
			return UnsafeNative.gdi32.TextOut(hdc, X, Y, ref lpString, nCount);
		}
	}

	/// <summary>
	/// Kernel wrappers; GlobalAlloc, GlobalLock and GlobalUnlock are used together, with each lock
	/// matched by an unlock.
	/// </summary>
	public static class kernel32
	{
		public static int GetModuleFileName(int hModule, ref string lpFileName, int nSize)
		{
			return UnsafeNative.kernel32.GetModuleFileName(hModule, ref lpFileName, nSize);
		}

		/// <summary>
		/// lpVersionInformation should come from OSVERSIONINFO.CreateInstance with
		/// dwOSVersionInfoSize set before the call.
		/// </summary>
		public static int GetVersionEx(ref UnsafeNative.Structures.OSVERSIONINFO lpVersionInformation)
		{
			return UnsafeNative.kernel32.GetVersionEx(ref lpVersionInformation);
		}

		public static int GlobalAlloc(int wFlags, int dwBytes)
		{
			return UnsafeNative.kernel32.GlobalAlloc(wFlags, dwBytes);
		}

		public static int GlobalLock(int hMem)
		{
			return UnsafeNative.kernel32.GlobalLock(hMem);
		}

		public static int GlobalUnlock(int hMem)
		{
			return UnsafeNative.kernel32.GlobalUnlock(hMem);
		}

		/// <summary>
		/// lpString2 is appended in place to lpString1, whose buffer must already have room for
		/// both strings.
		/// </summary>
		public static int lstrcat(ref string lpString1, ref string lpString2)
		{
			return UnsafeNative.kernel32.lstrcat(ref lpString1, ref lpString2);
		}

		/// <summary>
		/// Copies Length bytes from an ANSI copy of lpSource to the address held in strDest,
		/// widened from a 32-bit int to IntPtr.
		/// </summary>
		public static void MoveMemory(int strDest, string lpSource, int Length)
		{
			// The unmanaged copy is NUL-terminated, so for single-byte text it holds
			// lpSource.Length + 1 bytes.
			IntPtr ptr = Marshal.StringToHGlobalAnsi(lpSource);
			try
			{
				UnsafeNative.kernel32.MoveMemory(new IntPtr(strDest), ptr, Length);
				lpSource = Marshal.PtrToStringAnsi(ptr);
			}
			finally
			{
				// Freed in finally so the unmanaged copy is released even if the native copy
				// throws.
				Marshal.FreeHGlobal(ptr);
			}
		}

		/// <summary>
		/// Computes nNumber * nNumerator / nDenominator with a 64-bit intermediate and rounding:
		/// MulDiv(10, 3, 4) gives 30 / 4 = 7.5, returned as 8; a zero denominator or an overflowing
		/// result gives -1.
		/// </summary>
		public static int MulDiv(int nNumber, int nNumerator, int nDenominator)
		{
			return UnsafeNative.kernel32.MulDiv(nNumber, nNumerator, nDenominator);
		}
	}

	/// <summary>
	/// Shell wrappers; SHBrowseForFolder returns an item id list as an int that SHGetPathFromIDList
	/// turns into a path.
	/// </summary>
	public static class shell32
	{
		public static int SHBrowseForFolder(ref UnsafeNative.Structures.BrowseInfo lpbi)
		{
			return UnsafeNative.shell32.SHBrowseForFolder(ref lpbi);
		}

		public static int ShellExecute(int hwnd, ref string lpOperation, ref string lpFile, ref string lpParameters, ref string lpDirectory, int nShowCmd)
		{
			return UnsafeNative.shell32.ShellExecute(hwnd, ref lpOperation, ref lpFile, ref lpParameters, ref lpDirectory, nShowCmd);
		}

		public static int SHGetPathFromIDList(int pidList, ref string lpBuffer)
		{
			return UnsafeNative.shell32.SHGetPathFromIDList(pidList, ref lpBuffer);
		}
	}

	public static class shfolder
	{
		/// <summary>
		/// nFolder is a CSIDL value, and the path is written into lpszPath.
		/// </summary>
		public static int SHGetFolderPath(int hWndOwner, int nFolder, int hToken, int dwReserved, ref string lpszPath)
		{
			return UnsafeNative.shfolder.SHGetFolderPath(hWndOwner, nFolder, hToken, dwReserved, ref lpszPath);
		}
	}

	/// <summary>
	/// Window, rectangle, message and clipboard wrappers.
	/// </summary>
	public static class user32
	{
		/// <summary>
		/// The count is str.Length, so the whole string is drawn; a null str throws before the
		/// native call, and rect is by ref because some flags write the measured rectangle back.
		/// </summary>
		public static int DrawText(int hdc, string str, ref UnsafeNative.Structures.RectDef rect, uint flags)
		{
			return UnsafeNative.user32.DrawText(hdc, str, str.Length, ref rect, flags);
		}

		/// <summary>
		/// Forwards a message to a window procedure address, such as the previous value returned by
		/// SetWindowLong.
		/// </summary>
		public static int CallWindowProc(int lpPrevWndFunc, int hwnd, int Msg, int wParam, int lParam)
		{
			return UnsafeNative.user32.CallWindowProc(lpPrevWndFunc, hwnd, Msg, wParam, lParam);
		}

		/// <summary>
		/// Clipboard calls follow OpenClipboard, EmptyClipboard, SetClipboardData, CloseClipboard,
		/// with the clipboard closed again after each open.
		/// </summary>
		public static int CloseClipboard()
		{
			return UnsafeNative.user32.CloseClipboard();
		}

		public static int EmptyClipboard()
		{
			return UnsafeNative.user32.EmptyClipboard();
		}

		public static int FillRect(int hdc, ref UnsafeNative.Structures.RectDef lpRect, int hBrush)
		{
			return UnsafeNative.user32.FillRect(hdc, ref lpRect, hBrush);
		}

		public static int GetClientRect(int hwnd, ref UnsafeNative.Structures.RectDef lpRect)
		{
			return UnsafeNative.user32.GetClientRect(hwnd, ref lpRect);
		}

		public static int GetCursorPos(ref UnsafeNative.Structures.POINTAPI lpPoint)
		{
			return UnsafeNative.user32.GetCursorPos(ref lpPoint);
		}

		public static int GetSysColor(int nIndex)
		{
			return UnsafeNative.user32.GetSysColor(nIndex);
		}

		public static int GetWindowRect(int hwnd, ref UnsafeNative.Structures.RectDef lpRect)
		{
			return UnsafeNative.user32.GetWindowRect(hwnd, ref lpRect);
		}

		public static int InflateRect(ref UnsafeNative.Structures.RectDef lpRect, int X, int Y)
		{
			return UnsafeNative.user32.InflateRect(ref lpRect, X, Y);
		}

		public static int IntersectRect(ref UnsafeNative.Structures.RectDef lpDestRect, ref UnsafeNative.Structures.RectDef lpSrc1Rect, ref UnsafeNative.Structures.RectDef lpSrc2Rect)
		{
			return UnsafeNative.user32.IntersectRect(ref lpDestRect, ref lpSrc1Rect, ref lpSrc2Rect);
		}

		/// <summary>
		/// lpRect is a raw pointer value here; 0 invalidates the whole client area.
		/// </summary>
		public static int InvalidateRect(int hwnd, int lpRect, int bErase)
		{
			return UnsafeNative.user32.InvalidateRect(hwnd, lpRect, bErase);
		}

		public static int MoveWindow(int hwnd, int X, int Y, int nWidth, int nHeight, int bRepaint)
		{
			return UnsafeNative.user32.MoveWindow(hwnd, X, Y, nWidth, nHeight, bRepaint);
		}

		public static int OpenClipboard(int hwnd)
		{
			return UnsafeNative.user32.OpenClipboard(hwnd);
		}

		public static int PtInRect(ref UnsafeNative.Structures.RectDef lpRect, int X, int Y)
		{
			return UnsafeNative.user32.PtInRect(ref lpRect, X, Y);
		}

		public static int RegisterWindowMessage(ref string lpString)
		{
			return UnsafeNative.user32.RegisterWindowMessage(ref lpString);
		}

		public static int ReleaseCapture()
		{
			return UnsafeNative.user32.ReleaseCapture();
		}

		public static int ScreenToClient(int hwnd, ref UnsafeNative.Structures.POINTAPI lpPoint)
		{
			return UnsafeNative.user32.ScreenToClient(hwnd, ref lpPoint);
		}

		/// <summary>
		/// lParam by ref passes the address of the int, whereas SendMessageLong passes its value.
		/// </summary>
		public static int SendMessage(int hwnd, int wMsg, int wParam, ref int lParam)
		{
			return UnsafeNative.user32.SendMessage(hwnd, wMsg, wParam, ref lParam);
		}

		public static int SendMessageLong(int hwnd, int wMsg, int wParam, int lParam)
		{
			return UnsafeNative.user32.SendMessageLong(hwnd, wMsg, wParam, lParam);
		}

		public static int SetCapture(int hwnd)
		{
			return UnsafeNative.user32.SetCapture(hwnd);
		}

		/// <summary>
		/// hMem is a GlobalAlloc handle; after a successful call the system owns it and the caller
		/// must not free it.
		/// </summary>
		public static int SetClipboardData(int wFormat, int hMem)
		{
			return UnsafeNative.user32.SetClipboardData(wFormat, hMem);
		}

		public static int SetRectEmpty(ref UnsafeNative.Structures.RectDef lpRect)
		{
			return UnsafeNative.user32.SetRectEmpty(ref lpRect);
		}

		/// <summary>
		/// Returns the previous value stored at nIndex.
		/// </summary>
		public static int SetWindowLong(int hwnd, int nIndex, int dwNewLong)
		{
			return UnsafeNative.user32.SetWindowLong(hwnd, nIndex, dwNewLong);
		}

		public static int UnionRect(ref UnsafeNative.Structures.RectDef lpDestRect, ref UnsafeNative.Structures.RectDef lpSrc1Rect, ref UnsafeNative.Structures.RectDef lpSrc2Rect)
		{
			return UnsafeNative.user32.UnionRect(ref lpDestRect, ref lpSrc1Rect, ref lpSrc2Rect);
		}

		public static int UpdateWindow(int hwnd)
		{
			return UnsafeNative.user32.UpdateWindow(hwnd);
		}
	}

	/// <summary>
	/// Printer capability queries that marshal the output buffer by hand around the native call.
	/// </summary>
	public static class winspool
	{
		public static int DeviceCapabilities(ref string lpsDeviceName, ref string lpPort, int iIndex, ref int[] lpOutput, int lpDevMode)
		{
			int result = 0;
			// Pinning stops the collector from moving the array while the native call writes
			// through its address; the address is valid only until Free.
			GCHandle outputHandle = GCHandle.Alloc(lpOutput, GCHandleType.Pinned);
			try
			{
				// lpDevMode is an int widened into IntPtr.
				result = UnsafeNative.winspool.DeviceCapabilities(ref lpsDeviceName, ref lpPort, iIndex, outputHandle.AddrOfPinnedObject(), new IntPtr(lpDevMode));
			}
			finally
			{
				outputHandle.Free();
			}
			return result;
		}

		public static int DeviceCapabilities(ref string lpsDeviceName, ref string lpPort, int iIndex, ref string lpOutput, int lpDevMode)
		{
			int result = 0;
			// A null or empty lpOutput sends a null pointer, so the native call returns only the
			// entry count and writes nothing.
			IntPtr buffer = ((!string.IsNullOrEmpty(lpOutput)) ? Marshal.StringToHGlobalAnsi(lpOutput) : IntPtr.Zero);
			try
			{
				result = UnsafeNative.winspool.DeviceCapabilities(ref lpsDeviceName, ref lpPort, iIndex, buffer, new IntPtr(lpDevMode));
				// With a null buffer PtrToStringAnsi returns null, so lpOutput becomes null;
				// otherwise it is read up to the first NUL.
				lpOutput = Marshal.PtrToStringAnsi(buffer);
			}
			finally
			{
				// FreeHGlobal does nothing for IntPtr.Zero, so the count-only path needs no
				// separate check.
				Marshal.FreeHGlobal(buffer);
			}
			return result;
		}

		/// <summary>
		/// lpOutput only sizes the native buffer, so it must already hold at least numberOfStrings *
		/// stringSize characters. The native call fills that buffer with fixed-width slots of
		/// stringSize bytes each.
		/// </summary>
		public static int DeviceCapabilitiesMultipleStringReading(ref string lpsDeviceName, ref string lpPort, int iIndex, ref string lpOutput, int lpDevMode, int numberOfStrings, int stringSize)
		{
			int result = 0;
			// Unlike the other string overload, the buffer is always made from lpOutput, so its
			// size follows the caller's string length.
			IntPtr buffer = Marshal.StringToHGlobalAnsi(lpOutput);
			try
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				long bufferAddress = buffer.ToInt64();
				// The native query runs again on every pass, and result keeps the value from the
				// last call. With numberOfStrings of 0 the loop never runs, so result stays 0 and
				// lpOutput becomes empty.
				for (int i = 0; i <= numberOfStrings - 1; i = checked(i + 1))
				{
					result = UnsafeNative.winspool.DeviceCapabilities(ref lpsDeviceName, ref lpPort, iIndex, buffer, new IntPtr(lpDevMode));
					// Slot i starts at byte i * stringSize, so 3 slots of 64 start at 0, 64 and
					// 128. Each read takes its slot's stringSize bytes, stops at the first NUL in
					// them (a name that fills its slot has none) and is padded back to stringSize, so
					// the output stays fixed-width: 3 * 64 = 192 characters. The address is kept
					// whole in 64 bits, and the checked arithmetic throws OverflowException
					// instead of wrapping it.
					stringBuilder.Append(Marshal.PtrToStringAnsi(new IntPtr(checked(bufferAddress + i * stringSize)), stringSize).Split(Strings.Chr(0))[0].PadRight(stringSize, Strings.Chr(0)));
				}
				// Replaces the caller's string with the concatenated fixed-width slots.
				lpOutput = stringBuilder.ToString();
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
			return result;
		}
	}
}

namespace DrabeDor.PInvoke.UnsafeNative
{
	/// <summary>
	/// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on native
	/// transitions.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class Structures
	{
		[Serializable]
		public struct BITMAPINFO
		{
			public BITMAPINFOHEADER bmiHeader;

			/// <summary>
			/// Only SizeConst = 1 RGBQUAD is marshaled inline after the header.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public RGBQUAD[] bmiColors;

			private static void InitStruct(ref BITMAPINFO result, bool init)
			{
				// The init flag is ignored, so Clone also gets a freshly made array instead of
				// sharing the source's.
				result.bmiColors = UpgradeHelpers.Helpers.ArraysHelper.InitializeArray<RGBQUAD>(1 + 1);
			}

			public static BITMAPINFO CreateInstance()
			{
				Structures.BITMAPINFO result = new Structures.BITMAPINFO();
				Structures.BITMAPINFO.InitStruct(ref result, true);
				return result;
			}

			/// <summary>
			/// The struct copy would share bmiColors with this value; InitStruct gives the copy its
			/// own array.
			/// </summary>
			public BITMAPINFO Clone()
			{
				Structures.BITMAPINFO result = this;
				Structures.BITMAPINFO.InitStruct(ref result, false);
				return result;
			}
		}

		/// <summary>
		/// Per GetVersionEx, dwOSVersionInfoSize must hold the structure's size before the call.
		/// </summary>
		[Serializable]
		public struct OSVERSIONINFO
		{
			public int dwOSVersionInfoSize;

			public int dwMajorVersion;

			public int dwMinorVersion;

			public int dwBuildNumber;

			public int dwPlatformId;

			/// <summary>
			/// VBFixedArray(127) spans indexes 0 to 127, matching the 128 chars marshaled inline.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			[Microsoft.VisualBasic.VBFixedArray((127))]
			char[] _szCSDVersion;

			public string szCSDVersion
			{
				get
				{
					// The string covers all 128 chars, including any trailing NULs after the
					// service-pack text.
					return new string(this._szCSDVersion);
				}
				set
				{
					// Writes into the existing array, which CreateInstance allocates.
					UpgradeHelpers.Helpers.ArraysHelper.CopyStringToCharArray(this._szCSDVersion, value);
				}
			}

			private static void InitStruct(ref OSVERSIONINFO result, bool init)
			{
				result._szCSDVersion = new char[128];
			}

			public static OSVERSIONINFO CreateInstance()
			{
				Structures.OSVERSIONINFO result = new Structures.OSVERSIONINFO();
				Structures.OSVERSIONINFO.InitStruct(ref result, true);
				return result;
			}

			public OSVERSIONINFO Clone()
			{
				Structures.OSVERSIONINFO result = this;
				Structures.OSVERSIONINFO.InitStruct(ref result, false);
				// InitStruct gave the copy a new array first, so copying 128 chars leaves both
				// values with separate buffers holding the same text.
				Array.Copy(this._szCSDVersion, result._szCSDVersion, 128);
				return result;
			}
		}

		/// <summary>
		/// Fields add up to 4 + 4 + 4 + 2 + 2 + 6 * 4 = 40 bytes, the value biSize is set to; a
		/// positive biHeight means a bottom-up bitmap and a negative one top-down.
		/// </summary>
		[Serializable]
		public struct BITMAPINFOHEADER
		{
			public int biSize;

			public int biWidth;

			public int biHeight;

			public short biPlanes;

			public short biBitCount;

			public int biCompression;

			public int biSizeImage;

			public int biXPelsPerMeter;

			public int biYPelsPerMeter;

			public int biClrUsed;

			public int biClrImportant;
		}

		/// <summary>
		/// Title, display-name buffer and callback are stored as ints, so callers put raw pointer
		/// values into them.
		/// </summary>
		[Serializable]
		public struct BrowseInfo
		{
			public int hWndOwner;

			public int pIDLRoot;

			public int pszDisplayName;

			public int lpszTitle;

			public int ulFlags;

			public int lpfnCallback;

			public int lParam;

			public int iImage;
		}

		[Serializable]
		public struct POINTAPI
		{
			public int X;

			public int Y;
		}

		/// <summary>
		/// Byte order is blue, green, red, reserved, matching a DIB colour table entry.
		/// </summary>
		[Serializable]
		public struct RGBQUAD
		{
			public byte rgbBlue;

			public byte rgbGreen;

			public byte rgbRed;

			public byte rgbReserved;
		}

		/// <summary>
		/// Following Win32 rectangle rules, Right and Bottom lie just outside the rectangle, so
		/// width is Right - Left.
		/// </summary>
		[Serializable]
		public struct RectDef
		{
			public int Left;

			public int Top;

			public int Right;

			public int Bottom;
		}

		/// <summary>
		/// cx is the width and cy the height, in logical units.
		/// </summary>
		[Serializable]
		public struct TEXT_SIZE_DEF
		{
			public int cx;

			public int cy;
		}
	}
}

namespace DrabeDor.PInvoke.UnsafeNative
{
	/// <summary>
	/// Extern declarations behind SafeNative.advapi32.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class advapi32
	{
		/// <summary>
		/// ExactSpelling binds only the ANSI RegCreateKeyA name, and SetLastError keeps
		/// Marshal.GetLastWin32Error valid after the call; VBByRefStr copies the string to a native
		/// buffer and copies changes back.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int RegCreateKey(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, ref int phkResult);

		/// <summary>
		/// Same binding rules as RegCreateKey, applied to RegSetValueA and both string parameters.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "RegSetValueA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int RegSetValue(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int dwType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpData, int cbData);
	}
}
