/*
 * Picks the AND or OR joiner a group filter uses.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Search
{
    public enum LogicalOperators
    {
        And,
        Or
    }
}
