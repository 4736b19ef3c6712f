/*
 * Flags enum of five single bits plus childWindow 0xFF00, which masks bits 8 to 15.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum QueueAttribute
	{
		captionHandle = 1,
		lastColor = 2,
		filterSet = 4,
		userDataCollection = 8,
		line = 0x10,
		childWindow = 0xFF00
	}
}
