/*
 * Numbering starts at 2, so lastColor is 3 and userDataCollection is 5.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum MemoryToken
	{
		captionHandle = 2,
		lastColor,
		filterSet,
		userDataCollection
	}
}
