/*
 * Declares six enum members with implicit values 0 to 5.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum StreamFactory
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line,
		childWindow
	}
}
