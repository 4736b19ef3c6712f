/*
 * Flags enum of five single bits; lineDisposed 0x1F combines all five.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum LineStack
	{
		captionHandle = 0,
		lastColor = 1,
		filterSet = 2,
		userDataCollection = 4,
		line = 8,
		childWindow = 0x10,
		lineDisposed = 0x1F
	}
}
