/*
 * Declares five enum members with implicit values 0 to 4.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum MenuItemEventArgs
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line
	}
}
