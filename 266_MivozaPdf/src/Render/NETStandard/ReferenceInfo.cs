/*
 * Enum of four members, implicitly numbered 0 through 3 by declaration order.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal enum ReferenceInfo
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection
	}
}
