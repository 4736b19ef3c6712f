/*
 * Restricts record types to either document types or container types.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum RecordTypeFilters
	{
		DocumentTypes,
		ContainerTypes
	}
}
