namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
	/// <summary>How a search field is used: a filter the user fills in (the one kind the connectors offer).</summary>
	public enum SearchFieldTypes
	{
		Filter,
	}
}
