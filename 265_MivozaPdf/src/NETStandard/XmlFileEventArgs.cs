/*
 * Pairs of members share the values 0, 1, 6 and 9, so those names compare equal and Enum.ToString
 * may return either name.
 */
namespace Mivoza.Pdf.NetStandard
{

	internal enum XmlFileEventArgs
	{
		captionHandle = 0,
		lastColor = 0,
		filterSet = 1,
		userDataCollection = 1,
		line = 2,
		childWindow = 3,
		lineDisposed = 4,
		syncObjectMap = 5,
		childFilter = 6,
		windowSet = 6,
		firstFilter = 7,
		currentCategory = 8,
		filterLength = 9,
		firstManager = 9,
	}
}
