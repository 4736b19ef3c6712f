/*
 * Enum of five members, implicitly numbered 0 through 4 by declaration order.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal enum RegistryType
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line
	}
}
