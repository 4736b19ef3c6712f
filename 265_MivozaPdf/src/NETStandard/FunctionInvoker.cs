using System;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// GSUB lookup types.
	/// </summary>
	internal class FunctionInvoker {

		/// <summary>
		/// Single Substitution.
		/// </summary>
		internal const ushort captionHandle = 1;

		/// <summary>
		/// Multiple Substitution.
		/// </summary>
		internal const ushort lastColor = 2;

		/// <summary>
		/// Alternate Substitution.
		/// </summary>
		internal const ushort filterSet= 3;

		/// <summary>
		/// Ligature Substitution.
		/// </summary>
		internal const ushort userDataCollection = 4;

		/// <summary>
		/// Context Substitution.
		/// </summary>
		internal const ushort line = 5;

		/// <summary>
		/// Chaining Context Substitution.
		/// </summary>
		internal const ushort childWindow = 6;

		/// <summary>
		/// Extension Substitution.
		/// </summary>
		internal const ushort lineDisposed = 7;

		/// <summary>
		/// ReverseChainingContextSingle.
		/// </summary>
		internal const ushort syncObjectMap = 8;
	}
}
