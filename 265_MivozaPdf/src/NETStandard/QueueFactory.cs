/*
 * Flags enum with a single member, captionHandle, at bit value 1.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum QueueFactory
	{
		captionHandle = 1
	}
}
