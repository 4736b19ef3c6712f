/*
 * Shared contract that lets field filters and groups nest and render as KQL.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Search
{
    public interface ISearchFilter
    {
        string ToKqlQuery();
    }
}
