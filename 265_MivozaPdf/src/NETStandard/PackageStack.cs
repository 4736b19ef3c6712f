/*
 * Flags enum of single-bit values declared out of order. lineDisposed and firstManager share
 * 0x2000000, so they compare equal and cannot be told apart at runtime.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum PackageStack
	{
		captionHandle = 1,
		lastColor = 2,
		filterSet = 4,
		userDataCollection = 0x4000,
		line = 0x8000,
		childWindow = 0x10000,
		lineDisposed = 0x2000000,
		syncObjectMap = 0x1000,
		childFilter = 0x2000,
		windowSet = 0x100000,
		firstFilter = 0x400000,
		currentCategory = 0x800000,
		filterLength = 0x1000000,
		firstManager = 0x2000000,
		idList = 0x20000,
		previousLock = 0x40000,
		generatorID = 0x80000,
		nextUserData = 0x200000,
		childCaption = 0x4000000
	}
}
