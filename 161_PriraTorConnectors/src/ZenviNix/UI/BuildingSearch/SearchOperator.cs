namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
	/// <summary>
	/// How the building search compares a field with the search term (written for the build from the presenter, which
	/// turns each into its OData filter: contains, eq, ne, startswith).
	/// </summary>
	public enum SearchOperator
	{
		Contains,
		Equals,
		NotEquals,
		StartsWith,
	}
}
