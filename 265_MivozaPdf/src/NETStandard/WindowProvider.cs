/*
 * Four one-bit flags, so combinations such as 1 | 4 = 5 stay distinct.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{

	[Flags]
	internal enum WindowProvider
	{
		captionHandle = 1,
		lastColor = 2,
		filterSet = 4,
		userDataCollection = 8,
	}
}
