/*
 * Result-return modes for SearchForObjectValue, which defaults to First.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum SearchResultReturnType
	{
		First,
		Definitive,
		All
	}
}
