/*
 * Enum of three members: captionHandle 0, lastColor 1, filterSet 2.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal enum PathDictionary
	{
		captionHandle,
		lastColor,
		filterSet
	}
}
