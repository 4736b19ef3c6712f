/*
 * Declares the option types of the print SDK as int-backed enums. Most have only a zero member,
 * the value a field of that type holds before it is set. MediaType, Orientation, PrintDitherType
 * and PrintRangeSelection also name the values 1 and, for dithering, 2.
 */
namespace Drarivan.PrintProSdk
{
	public enum Alignment
	{
		None = 0,
	}

	public enum BackStyle
	{
		Transparent = 0,
	}

	public enum DebugErrorLevel
	{
		Normal = 0,
	}

	public enum DrawMode
	{
		CopyPen = 0,
	}

	public enum DrawStyle
	{
		Solid = 0,
	}

	public enum EvaluationMode
	{
		None = 0,
	}

	public enum FillStyle
	{
		Transparent = 0,
	}

	public enum IcmIntent
	{
		None = 0,
	}

	public enum IcmMethod
	{
		None = 0,
	}

	public enum IcmRenderIntent
	{
		None = 0,
	}

	public enum MediaType
	{
		UserDefined = 0,
		NotApp = 1,
	}

	public enum Orientation
	{
		Portrait = 0,
		Landscape = 1,
	}

	public enum PrintColorMode
	{
		Monochrome = 0,
	}

	public enum PrintDitherType
	{
		UserDefined = 0,
		NotApp = 1,
		/// <summary>
		/// NotSet is 2, after NotApp, so a zero value means UserDefined and not unset.
		/// </summary>
		NotSet = 2,
	}

	public enum PrintDuplex
	{
		Simplex = 0,
	}

	public enum PrintPreviewScale
	{
		Scale1to2 = 0,
	}

	public enum PrintRangeAvailable
	{
		None = 0,
	}

	public enum PrintRangeSelection
	{
		NoSelection = 0,
		Pages = 1,
	}

	public enum RotationPivotMode
	{
		Corner = 0,
	}

	public enum SaveFileType
	{
		None = 0,
	}

	public enum TrueTypeOption
	{
		PrintAsGraphics = 0,
	}

}
