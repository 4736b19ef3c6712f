/*
 * Lists three field data kinds: string, boolean and number.
 */
namespace PriraTor.Connectors.Leap.Common.Search
{
	public enum FieldDataTypes
	{
		String,
		Boolean,
		Number
	}
}
