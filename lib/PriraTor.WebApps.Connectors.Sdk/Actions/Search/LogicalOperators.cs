namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
    public enum LogicalOperators
    {
        /// <summary>
        /// And is value 0, so an unset combinator defaults to And.
        /// </summary>
        And, 
        Or
    }
}
