/*
 * Declares three enum members with implicit values 0 to 2.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum NodeDesigner
	{
		captionHandle,
		lastColor,
		filterSet
	}
}
