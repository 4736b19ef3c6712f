/*
 * Enum of 24 members with implicit values 0 through 23 in declaration order, so inserting or
 * reordering members shifts every later value.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal enum MenuStream
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line,
		childWindow,
		lineDisposed,
		syncObjectMap,
		childFilter,
		windowSet,
		firstFilter,
		currentCategory,
		filterLength,
		firstManager,
		idList,
		previousLock,
		generatorID,
		nextUserData,
		childCaption,
		captionInstance,
		addressList,
		nodeMap,
		pathAvailable,
		childCancel
	}
}
