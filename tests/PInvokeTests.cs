/*
 * Calls the SafeNative wrappers for kernel32, user32, winspool and shfolder and compares their
 * results with known Win32 results. A wrong entry point or wrong marshalling shows up as a wrong
 * value or a wrong buffer.
 */
using System;
using System.Runtime.InteropServices;
using DrabeDor.PInvoke.SafeNative;
using Rect = DrabeDor.PInvoke.UnsafeNative.Structures.RectDef;
using Xunit;

namespace Tests
{
	public class PInvokeTests
	{
		private const int DC_BINNAMES = 12;
		private const int DC_PAPERNAMES = 16;

		[Fact]
		public void WrappersReachTheirEntryPoints()
		{
			// MulDiv rounds: 10 × 72 = 720, and 720 / 96 = 7.5, which gives 8.
			Assert.Equal(8, kernel32.MulDiv(10, 72, 96));

			Rect a = new Rect { Left = 0, Top = 0, Right = 10, Bottom = 10 };
			Rect b = new Rect { Left = 5, Top = -5, Right = 20, Bottom = 5 };
			Rect union = new Rect();
			Assert.NotEqual(0, user32.UnionRect(ref union, ref a, ref b));
			// The union takes the smallest Left and Top and the largest Right and Bottom, giving
			// (0, -5, 20, 10); a nonzero return means it is not empty.
			Assert.Equal(new Rect { Left = 0, Top = -5, Right = 20, Bottom = 10 }, union);

			int[] sizes = new int[6];
			string device = "Printer", port = "LPT1:";
			Assert.Equal(3, winspool.DeviceCapabilities(ref device, ref port, 3, ref sizes, 0));
			Assert.Equal(new[] { 2159, 2794 }, new[] { sizes[0], sizes[1] });

			string path = new string(' ', 260);
			Assert.Equal(0, shfolder.SHGetFolderPath(0, 5, 0, 0, ref path));
			// A return of 0 means success, and the call overwrites the 260-character buffer of
			// blanks.
			Assert.NotEqual(new string(' ', 260), path);
		}

		[Fact]
		public void MoveMemoryCopiesTheStringIntoTheLockedBlock()
		{
			int hMem = kernel32.GlobalAlloc(0x42, 16);
			int pointer = kernel32.GlobalLock(hMem);

			// Seven bytes cover the six characters plus the terminating NUL that the ASCII check
			// expects.
			kernel32.MoveMemory(pointer, "native", 7);

			byte[] copied = new byte[7];
			Marshal.Copy(new IntPtr(pointer), copied, 0, 7);
			Assert.Equal(System.Text.Encoding.ASCII.GetBytes("native\0"), copied);
			kernel32.GlobalUnlock(hMem);
		}

		[Fact]
		public void DrawTextWithANullStringThrows()
		{
			Rect rect = new Rect();
			Assert.Throws<NullReferenceException>(() => user32.DrawText(0, null, ref rect, 0));
		}

		[Fact]
		public void DeviceCapabilitiesReadsCountsAndFixedWidthSlots()
		{
			string device = "Printer", port = "LPT1:", output = string.Empty;
			Assert.Equal(3, winspool.DeviceCapabilities(ref device, ref port, DC_PAPERNAMES, ref output, 0));
			// With a plain string argument the count still comes back, but the output is null
			// instead of the names.
			Assert.Null(output);

			output = new string(' ', 3 * 64);
			Assert.Equal(3, winspool.DeviceCapabilitiesMultipleStringReading(ref device, ref port, DC_PAPERNAMES, ref output, 0, 3, 64));
			Assert.Equal("Letter".PadRight(64, '\0') + "Legal".PadRight(64, '\0') + "A4".PadRight(64, '\0'), output);

			// A name that fills its slot has no NUL of its own there.
			output = new string(' ', 3 * 24);
			Assert.Equal(3, winspool.DeviceCapabilitiesMultipleStringReading(ref device, ref port, DC_BINNAMES, ref output, 0, 3, 24));
			// "Envelope Feeder (Manual)" is exactly 24 characters, the full slot width.
			Assert.Equal("Automatically Select".PadRight(24, '\0') + "Envelope Feeder (Manual)" + "Manual Feed".PadRight(24, '\0'), output);

			output = new string(' ', 64);
			// A count of zero gives an empty string and a return of 0.
			Assert.Equal(0, winspool.DeviceCapabilitiesMultipleStringReading(ref device, ref port, DC_PAPERNAMES, ref output, 0, 0, 64));
			Assert.Equal(string.Empty, output);
		}
	}
}
