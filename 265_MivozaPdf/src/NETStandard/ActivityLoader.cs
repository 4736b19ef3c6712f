/*
 * Declares enum members with explicit values, except childWindow, which follows line and so equals
 * 258.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum ActivityLoader
	{
		captionHandle = 9,
		lastColor = 12,
		filterSet = 4096,
		userDataCollection = 256,
		line = 257,
		childWindow,
		lineDisposed = 4097
	}
}
