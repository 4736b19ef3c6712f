using System;

namespace Drarivan.NotateXpressSdk  {
	/// <summary>
	/// Static helpers for turning booleans into the integer forms used with the native engine and
	/// back again.
	/// </summary>
	internal class HelperNX {
		private HelperNX() {}  // Prevent creation of an instance

		/// <summary>
		/// Converts a .NET Boolean value to an equivalent Int32 value.
		/// </summary>
		/// <param name="Val">A .NET Boolean value.</param>
		/// <returns></returns>
		internal static int Bool2Int32(bool Val) {
			return (Val) ? 1 : 0;
		}
		
		/// <summary>
		/// Converts an Int32 value to an equivalent .NET Boolean value.
		/// </summary>
		/// <param name="Val">An Int32 value.</param>
		/// <returns></returns>
		internal static bool Int322Bool(int Val) {
			// Any value other than zero, negatives included, counts as true.
			return (Val == 0) ? false : true;
		}

		/// <summary>
		/// Converts a .NET Boolean value to an equivalent Int64 value.
		/// </summary>
		/// <param name="Val">A .NET Boolean value.</param>
		/// <returns></returns>
		internal static long Bool2Int64(bool Val) {
			return (Val) ? 1 : 0;
		}
		
		/// <summary>
		/// Converts an Int64 value to an equivalent .NET Boolean value.
		/// </summary>
		/// <param name="Val">An Int64 value.</param>
		/// <returns></returns>
		internal static bool Int642Bool(long Val) {
			// Any value other than zero counts as true, the same as in Int322Bool.
			return (Val == 0) ? false : true;
		}
	}
}
