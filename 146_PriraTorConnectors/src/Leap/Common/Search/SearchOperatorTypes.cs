/*
 * Lists nine comparison operators, from equality and ordering to substring matches.
 */
namespace PriraTor.Connectors.Leap.Common.Search
{
	public enum SearchOperatorTypes
	{
		Equals,
		NotEquals,
		LessThan,
		LessThanOrEquals,
		GreatherThan,
		GreatherThanOrEquals,
		Contains,
		StartsWith,
		EndsWith,
	}
}
