namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
    public enum FilterOperators
    {
        /// <summary>
        /// Equals is value 0, the default for an unset operator.
        /// </summary>
        Equals,
        Contains,
        StartsWith,
        EndsWith,
        // The Financial Edge NXT connector (249) offers a partial match under this name.
        Like = Contains,
        // The Xero connector (138).
        IsEqualTo = Equals,
        BeginsWith = StartsWith,
        // The iManage Work web-app connector (264).
        Is = Equals,
        IsLike = Contains,
        Starts = StartsWith,
        Ends = EndsWith,
    }
}
