/*
 * Flags enum of six single bits; syncObjectMap 0x3F combines all six, and captionHandle 0 means
 * none.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum DeviceSite
	{
		captionHandle = 0,
		lastColor = 1,
		filterSet = 2,
		userDataCollection = 4,
		line = 8,
		childWindow = 0x10,
		lineDisposed = 0x20,
		syncObjectMap = 0x3F
	}
}
