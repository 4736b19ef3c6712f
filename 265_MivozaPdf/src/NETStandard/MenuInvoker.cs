/*
 * Flags enum with consecutive values 0 to 6, so lastColor|filterSet equals userDataCollection (3).
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum MenuInvoker
	{
		captionHandle = 0,
		lastColor = 1,
		filterSet = 2,
		userDataCollection = 3,
		line = 4,
		childWindow = 5,
		lineDisposed = 6
	}
}
