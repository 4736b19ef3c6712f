namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
    /// <summary>
    /// The parameters a search ran with: the most results it asked for (the Financial Edge NXT connector, 249).
    /// </summary>
    public class SearchResultsParameter
    {
        public int MaxResults { get; set; }
    }
}
