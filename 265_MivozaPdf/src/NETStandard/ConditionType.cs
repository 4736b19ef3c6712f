/*
 * Numbers members 0 to 6 implicitly, then skips 7 to give syncObjectMap 8.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum ConditionType
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line,
		childWindow,
		lineDisposed,
		syncObjectMap = 8
	}
}
