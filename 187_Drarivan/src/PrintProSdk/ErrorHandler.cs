using System;

namespace Drarivan.PrintProSdk
{
	/// <summary>Turns a nonzero worker result into a PrintProException carrying the result number.</summary>
	internal static class ErrorHandler
	{
		internal static void HandleError(IntPtr worker, int result)
		{
			if (result != 0)
				throw new PrintProException(result, "PrintPro error " + result.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
