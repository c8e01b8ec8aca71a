// Stand-in for the UpgradeHelpers library, which no package registry serves: only the two
// members that DrabeDor.PInvoke's structures call, written from those callers.
namespace UpgradeHelpers.Helpers
{
	public static class ArraysHelper
	{
		/// <summary>
		/// An array of length default elements.
		/// </summary>
		public static T[] InitializeArray<T>(int length)
		{
			return new T[length];
		}

		/// <summary>
		/// Writes the string's characters into the existing array from the start, no further than
		/// the array's length. The rest of the array is left as it was.
		/// </summary>
		public static void CopyStringToCharArray(char[] array, string value)
		{
			value.CopyTo(0, array, 0, System.Math.Min(value.Length, array.Length));
		}
	}
}
