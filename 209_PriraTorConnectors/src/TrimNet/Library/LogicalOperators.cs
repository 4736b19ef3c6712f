namespace PriraTor.Connectors.TrimNet.Library
{
	/// <summary>
	/// And is value 0, so an unset field of this type means And.
	/// </summary>
	public enum LogicalOperators
	{
		And,
		Or,
		// The names the service search (RecordSearchProvider) uses.
		AND = And,
		OR = Or,
	}
}
