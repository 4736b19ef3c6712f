/*
 * Gives the worker's PP_ names to the PrintingUnit constants. Each one equals the public constant
 * it aliases, so unit conversions written with the worker names agree with code that uses the
 * public names.
 */
namespace Drarivan.PrintProSdk
{
	/// <summary>The worker's names for the printing units, as the unit conversions use them.</summary>
	public partial struct PrintingUnit
	{
		internal const int PP_TWIPS = Twip;
		internal const int PP_POINTS = Point;
		internal const int PP_PIXELS = Pixel;
		internal const int PP_CHARACTERS = Character;
		internal const int PP_INCHES = Inch;
		internal const int PP_MILLIMETERS = Millimeter;
		internal const int PP_CENTIMETERS = Centimeter;
		internal const int PP_HUNDREDTH_INCH = HundredthsOfAnInch;
		internal const int PP_THREE_HUNDREDTH_INCH = ThreeHundredthsOfAnInch;
		internal const int PP_THOUSANDTH_INCH = ThousandthsOfAnInch;
		internal const int PP_MILLIMETERS_10 = TenthsOfAMillimeter;
		internal const int PP_MILLIMETERS_O1 = HundredthsOfAMillimeter;
	}
}
