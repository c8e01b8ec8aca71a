/*
 * Calls a sample of the SafeNative wrappers in turn and prints what each returns: a MulDiv, three
 * rectangle operations on two fixed rectangles, a string copied into global memory and read back,
 * and a printer's paper names fetched in two passes.
 */
using System;
using DrabeDor.PInvoke.SafeNative;
using Rect = DrabeDor.PInvoke.UnsafeNative.Structures.RectDef;

namespace DrabeDor.PInvoke.Example
{
	/// <summary>
	/// Calls the SafeNative wrappers as a caller would and prints each result.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			// MulDiv multiplies before it divides, so the exact quotient here is 720 / 96 = 7.5.
			Console.WriteLine("MulDiv(10, 72, 96) = {0}", kernel32.MulDiv(10, 72, 96));

			Rect a = new Rect { Left = 0, Top = 0, Right = 10, Bottom = 10 };
			Rect b = new Rect { Left = 5, Top = 5, Right = 20, Bottom = 15 };
			Rect union = new Rect(), intersection = new Rect();
			// With a (0,0,10,10) and b (5,5,20,15) the union becomes (0,0,20,15) and the
			// intersection (5,5,10,10), each written into the first argument.
			user32.UnionRect(ref union, ref a, ref b);
			user32.IntersectRect(ref intersection, ref a, ref b);
			Console.WriteLine("UnionRect = ({0}, {1}, {2}, {3})", union.Left, union.Top, union.Right, union.Bottom);
			Console.WriteLine("IntersectRect = ({0}, {1}, {2}, {3})", intersection.Left, intersection.Top, intersection.Right, intersection.Bottom);
			// Win32 rectangles exclude their right and bottom edges, so the corner (20, 15) lies
			// outside the union.
			Console.WriteLine("PtInRect(union, 20, 15) = {0}", user32.PtInRect(ref union, 20, 15));

			string text = "Hello, native memory";
			int hMem = kernel32.GlobalAlloc(0x42, text.Length + 1);
			int pointer = kernel32.GlobalLock(hMem);
			// The extra byte carries the terminating zero that PtrToStringAnsi stops at.
			kernel32.MoveMemory(pointer, text, text.Length + 1);
			Console.WriteLine("MoveMemory read back: {0}", System.Runtime.InteropServices.Marshal.PtrToStringAnsi(new IntPtr(pointer)));
			// The block is unlocked before it is freed.
			kernel32.GlobalUnlock(hMem);
			UnsafeNative.kernel32.GlobalFree(hMem);

			const int DC_PAPERNAMES = 16;
			string device = "Printer", port = "LPT1:", names = string.Empty;
			int count = winspool.DeviceCapabilities(ref device, ref port, DC_PAPERNAMES, ref names, 0);
			// The first call supplies the count; each name then gets its own 64-character slot, so
			// three names need 192 characters.
			names = new string(' ', count * 64);
			winspool.DeviceCapabilitiesMultipleStringReading(ref device, ref port, DC_PAPERNAMES, ref names, 0, count, 64);
			for (int i = 0; i < count; i++)
			{
				// A name shorter than its slot is padded with zero characters, which TrimEnd
				// strips.
				Console.WriteLine("Paper {0}: {1}", i, names.Substring(i * 64, 64).TrimEnd('\0'));
			}
		}
	}
}
