/*
 * Declares two enum members with implicit values 0 and 1.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum ActionSet
	{
		captionHandle,
		lastColor
	}
}
