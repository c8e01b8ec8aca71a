/*
 * ANSI bindings to user32 for window geometry, painting, mouse capture, the clipboard, messages
 * and window procedures, plus one Unicode text call. Rectangles and points are filled or changed
 * in place through ref parameters. The clipboard calls run in the order OpenClipboard,
 * EmptyClipboard, SetClipboardData, CloseClipboard.
 */
using System.Runtime.InteropServices;
using static DrabeDor.PInvoke.UnsafeNative.Structures;

namespace DrabeDor.PInvoke.UnsafeNative
{
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static class user32
    {
        /// <summary>
        /// Unlike the others, this one is internal and does not set SetLastError. The string is
        /// marshaled as UTF-16, and a len of -1 makes DrawText read it up to its terminator.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DrawTextW")]
        internal static extern int DrawText(int hdc, [MarshalAs(UnmanagedType.LPWStr)] string str, int len, ref RectDef rect, uint uFormat);
        /// <summary>
        /// Forwards a message to the window procedure address that SetWindowLong returned when it
        /// replaced that procedure.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "CallWindowProcA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int CallWindowProc( int lpPrevWndFunc, int hwnd, int Msg, int wParam, int lParam );
        [DllImport( "user32.dll", EntryPoint = "CloseClipboard", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int CloseClipboard();
        /// <summary>
        /// Draws by XOR, so a second call with the same rectangle erases the focus rectangle again.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "DrawFocusRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int DrawFocusRect( int hdc, ref RectDef lpRect );
        [DllImport( "user32.dll", EntryPoint = "EmptyClipboard", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int EmptyClipboard();
        /// <summary>
        /// Fills the left and top edges but not the right and bottom: (0,0,10,10) covers pixels 0
        /// through 9 in each direction.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "FillRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int FillRect( int hdc, ref RectDef lpRect, int hBrush );
        /// <summary>
        /// The client rectangle always starts at (0,0), so right and bottom give the width and
        /// height.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "GetClientRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int GetClientRect( int hwnd, ref RectDef lpRect );
        [DllImport( "user32.dll", EntryPoint = "GetCursorPos", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int GetCursorPos( ref POINTAPI lpPoint );
        [DllImport( "user32.dll", EntryPoint = "GetSysColor", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int GetSysColor( int nIndex );
        [DllImport( "user32.dll", EntryPoint = "GetWindowRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int GetWindowRect( int hwnd, ref RectDef lpRect );
        /// <summary>
        /// Negative amounts shrink the rectangle: (10,10,50,50) inflated by -2,-2 becomes
        /// (12,12,48,48).
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "InflateRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int InflateRect( ref RectDef lpRect, int X, int Y );
        /// <summary>
        /// Returns 0 and empties lpDestRect when the two rectangles do not overlap.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "IntersectRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int IntersectRect( ref RectDef lpDestRect, ref RectDef lpSrc1Rect, ref RectDef lpSrc2Rect );
        /// <summary>
        /// lpRect is a raw pointer, and 0 invalidates the whole client area. A nonzero bErase also
        /// erases the background.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "InvalidateRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int InvalidateRect( int hwnd, int lpRect, int bErase );
        [DllImport( "user32.dll", EntryPoint = "MoveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int MoveWindow( int hwnd, int X, int Y, int nWidth, int nHeight, int bRepaint );
        /// <summary>
        /// If hwnd is 0, EmptyClipboard leaves the clipboard with no owner, and a later
        /// SetClipboardData fails.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "OpenClipboard", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int OpenClipboard( int hwnd );
        /// <summary>
        /// Right and bottom edges lie outside: in (0,0,10,10) the point (10,5) gives 0.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "PtInRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int PtInRect( ref RectDef lpRect, int X, int Y );
        /// <summary>
        /// The same string yields the same message number, between 0xC000 and 0xFFFF, in every
        /// process.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "RegisterWindowMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int RegisterWindowMessage( [MarshalAs( UnmanagedType.VBByRefStr )] ref string lpString );
        [DllImport( "user32.dll", EntryPoint = "ReleaseCapture", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int ReleaseCapture();
        [DllImport( "user32.dll", EntryPoint = "ScreenToClient", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int ScreenToClient( int hwnd, ref POINTAPI lpPoint );
        /// <summary>
        /// Both this and SendMessageLong call SendMessageA. Here lParam is the address of an int
        /// the receiver may write to; in SendMessageLong it is a plain value.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SendMessage( int hwnd, int wMsg, int wParam, ref int lParam );
        [DllImport( "user32.dll", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SendMessageLong( int hwnd, int wMsg, int wParam, int lParam );
        [DllImport( "user32.dll", EntryPoint = "SetCapture", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SetCapture( int hwnd );
        /// <summary>
        /// On success the system owns hMem, so it must not be written to or freed afterward.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "SetClipboardData", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SetClipboardData( int wFormat, int hMem );
        [DllImport( "user32.dll", EntryPoint = "SetRectEmpty", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SetRectEmpty( ref RectDef lpRect );
        /// <summary>
        /// Returns the previous value at nIndex. For the window procedure index, that value is the
        /// address CallWindowProc needs.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "SetWindowLongA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SetWindowLong( int hwnd, int nIndex, int dwNewLong );
        [DllImport( "user32.dll", EntryPoint = "SetWindowPos", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int SetWindowPos( int hwnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int wFlags );
        [DllImport( "user32.dll", EntryPoint = "UnionRect", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int UnionRect( ref RectDef lpDestRect, ref RectDef lpSrc1Rect, ref RectDef lpSrc2Rect );
        /// <summary>
        /// Sends a paint message right away if the update region is not empty.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "UpdateWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true )]
        public static extern int UpdateWindow( int hwnd );
    }
}
