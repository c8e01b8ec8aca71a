/*
 * ANSI bindings to GDI drawing, bitmap, font and metafile functions, each a static extern call
 * into gdi32.dll with handles passed as plain int values. Every declaration sets SetLastError, so
 * after a failing return Marshal.GetLastWin32Error gives the reason. Objects are normally used in
 * this order: create them, select them into a device context, draw, select the previous object
 * back, then delete them.
 */
using static DrabeDor.PInvoke.UnsafeNative.Structures;
using System.Runtime.InteropServices;

namespace DrabeDor.PInvoke.UnsafeNative
{
	/// <summary>
	/// On .NET Framework this attribute skips the per-call stack walk for unmanaged-code
	/// permission; newer runtimes ignore it.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	public static class gdi32
    {
		[DllImport("gdi32.dll", EntryPoint = "Arc", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int Arc(int hdc, int X1, int Y1, int X2, int Y2, int X3, int Y3, int X4, int Y4);
		/// <summary>
		/// Copies an nWidth by nHeight block from hSrcDC at (xSrc,ySrc) to hDestDC at (X,Y),
		/// combining source and destination pixels by the raster operation in dwRop.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "BitBlt", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int BitBlt(int hDestDC, int X, int Y, int nWidth, int nHeight, int hSrcDC, int xSrc, int ySrc, int dwRop);
		[DllImport("gdi32.dll", EntryPoint = "CloseEnhMetaFile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CloseEnhMetaFile(int hdc);
		/// <summary>
		/// Pass the device DC here, not a new memory DC. A fresh memory DC holds a 1x1 monochrome
		/// bitmap, so a bitmap made compatible with it would also be monochrome.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateCompatibleBitmap(int hdc, int nWidth, int nHeight);
		/// <summary>
		/// With 0 the memory DC matches the screen. A bitmap must be selected into it before
		/// drawing, and DeleteDC frees it.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateCompatibleDC([In] int hdc);
		[DllImport("gdi32.dll", EntryPoint = "CreateDIBitmap", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateDIBitmap([In] int hdc, ref BITMAPINFOHEADER lpInfoHeader, int dwUsage, ref int lpInitBits, [In] ref BITMAPINFO lpInitInfo, int wUsage);
		/// <summary>
		/// lpRect is given in 0.01 mm units. VBByRefStr passes each string as an ANSI buffer and
		/// copies any change back into the caller's variable.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateEnhMetaFileA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateEnhMetaFile(int hdcRef, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName, ref RectDef lpRect, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpDescription);
		/// <summary>
		/// A negative nHeight requests that character height in logical units, a positive one
		/// requests the cell height, and 0 requests a default size.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreateFontA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, int fdwItalic, int fdwUnderline, int fdwStrikeOut, int fdwCharSet, int fdwOutputPrecision, int fdwClipPrecision, int fdwQuality, int fdwPitchAndFamily, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszFace);
		/// <summary>
		/// Colors are COLORREF values laid out as 0x00BBGGRR, so pure red is 0x000000FF. Pen and
		/// brush handles are freed with DeleteObject.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "CreatePen", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreatePen(int nPenStyle, int nWidth, int crColor);
		[DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateSolidBrush(int crColor);
		[DllImport("gdi32.dll", EntryPoint = "DeleteDC", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int DeleteDC(int hdc);
		[DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int DeleteEnhMetaFile(int hemf);
		/// <summary>
		/// Returns zero for an object that is still selected into a DC, so the previous object must
		/// be selected back first. Stock objects need no deleting.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "DeleteObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int DeleteObject(int hObject);
		[DllImport("gdi32.dll", EntryPoint = "Ellipse", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int Ellipse(int hdc, int X1, int Y1, int X2, int Y2);
		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetDeviceCaps(int hdc, int nIndex);
		/// <summary>
		/// lpBits must hold nNumScans rows, each padded to a multiple of 4 bytes: a 10-pixel 24-bit
		/// row takes ((10*24+31)/32)*4 = 32 bytes. A null array leaves only the header filled in.
		/// Returns the number of scan lines copied, or 0 on failure.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetDIBits", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetDIBits([In] int aHDC, [In] int hBitmap, int nStartScan, int nNumScans, [Out] byte[] lpBits, ref BITMAPINFOHEADER lpbi, int wUsage);
		/// <summary>
		/// For a point outside the clipping region this returns 0xFFFFFFFF, which reads as -1
		/// through this int return.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetPixel", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetPixel(int hdc, int X, int Y);
		[DllImport("gdi32.dll", EntryPoint = "GetStockObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetStockObject(int nIndex);
		[DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32A", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int GetTextExtentPoint32(int hdc, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpsz, int cbString, ref TEXT_SIZE_DEF lpSize);
		[DllImport("gdi32.dll", EntryPoint = "LineTo", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int LineTo(int hdc, int X, int Y);
		/// <summary>
		/// The old current position is written into lpPoint, so a variable must be supplied. LineTo
		/// then draws from the new position to its (X,Y), leaving out that end pixel, and moves the
		/// position there.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "MoveToEx", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int MoveToEx(int hdc, int X, int Y, ref POINTAPI lpPoint);
		/// <summary>
		/// Pass the first element of a POINTAPI array by reference. nCount points are read from
		/// that address, and the outline is closed back to the first point.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "Polygon", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int Polygon(int hdc, ref POINTAPI lpPoint, int nCount);
		[DllImport("gdi32.dll", EntryPoint = "Rectangle", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int Rectangle(int hdc, int X1, int Y1, int X2, int Y2);
		/// <summary>
		/// Returns the handle it replaced. Selecting that handle back restores the DC before the
		/// new object or the DC is deleted.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SelectObject(int hdc, int hObject);
		[DllImport("gdi32.dll", EntryPoint = "SetBkMode", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetBkMode(int hdc, int nBkMode);
		[DllImport("gdi32.dll", EntryPoint = "SetMapMode", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetMapMode(int hdc, int nMapMode);
		/// <summary>
		/// Returns the color actually set, which can be the nearest one the device supports.
		/// SetPixelV only reports success and skips that lookup.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "SetPixel", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetPixel(int hdc, int X, int Y, int crColor);
		[DllImport("gdi32.dll", EntryPoint = "SetPixelV", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetPixelV(int hdc, int X, int Y, int crColor);
		[DllImport("gdi32.dll", EntryPoint = "SetROP2", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetROP2(int hdc, int nDrawMode);
		[DllImport("gdi32.dll", EntryPoint = "SetTextAlign", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int SetTextAlign(int hdc, int wFlags);
		[DllImport("gdi32.dll", EntryPoint = "TextOutA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int TextOut(int hdc, int X, int Y, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString, int nCount);
	}
}
