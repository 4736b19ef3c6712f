/*
 * Inclusive range checks on ints: IsBetween takes its two bounds in either order, while
 * IsBetweenMinMax needs min first.
 */
namespace PriraTor.WebApps.Ocr.Extensions;
internal static class Int32Extensions
{
	public static bool IsBetween(this int input, int value1, int value2)
	{
		// see http://stackoverflow.com/a/3192665
		return
		(
			(value1 < value2 && input >= value1 && input <= value2) ||
			(input >= value2 && input <= value1)
		);
	}

	public static bool IsBetweenMinMax(this int input, int min, int max)
	{
		return
		(
			input >= min && input <= max
		);
	}
}
