/*
 * Numbers thirty-one members implicitly from 0 to 30. lineToken is set explicitly to 21, the same
 * value as nodeMap, so the two compare equal.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum StubTree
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
		childCancel,
		uriToken,
		messageLength,
		queryPosition,
		syncObjectToken,
		pathToken,
		logMap,
		currentUrl,
		lineToken = 21
	}
}
