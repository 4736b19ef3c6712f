/*
 * Numbering starts at -1, so lastColor is 0 and syncObjectMap is 6.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum StoreStream
	{
		captionHandle = -1,
		lastColor,
		filterSet,
		userDataCollection,
		line,
		childWindow,
		lineDisposed,
		syncObjectMap
	}
}
