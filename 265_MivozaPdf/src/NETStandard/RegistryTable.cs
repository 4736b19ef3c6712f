/*
 * Declares four enum members with implicit values 0 to 3.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal enum RegistryTable
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection
	}
}
