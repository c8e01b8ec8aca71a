/*
 * Checks CreateInstance and Clone on two structures: BITMAPINFO's two colour entries, and
 * OSVERSIONINFO's 128-character, NUL-padded CSD field.
 */
using DrabeDor.PInvoke.UnsafeNative;
using Xunit;

namespace Tests
{
	public class StructuresTests
	{
		[Fact]
		public void BitmapInfoHasTwoColourEntriesAndCloneGetsAFreshArray()
		{
			var info = Structures.BITMAPINFO.CreateInstance();
			Assert.Equal(2, info.bmiColors.Length);
			info.bmiHeader.biWidth = 10;
			info.bmiColors[0].rgbRed = 255;

			var clone = info.Clone();

			Assert.Equal(10, clone.bmiHeader.biWidth);
			Assert.NotSame(info.bmiColors, clone.bmiColors);
			// Red was set to 255 on the original, yet the clone's colours are all zero.
			Assert.Equal(new Structures.RGBQUAD[2], clone.bmiColors);
		}

		[Fact]
		public void VersionInfoKeepsCsdVersionAndCloneDoesNotShareIt()
		{
			var info = Structures.OSVERSIONINFO.CreateInstance();
			info.szCSDVersion = "Service Pack 1";

			var clone = info.Clone();
			clone.szCSDVersion = "SP2";

			Assert.Equal("Service Pack 1".PadRight(128, '\0'), info.szCSDVersion);
			// Assigning SP2 to the clone replaces only its first three characters and leaves the
			// original unchanged.
			Assert.Equal("SP2vice Pack 1".PadRight(128, '\0'), clone.szCSDVersion);
		}
	}
}
