/*
 * Field names for search filters, the file name and title properties.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Search
{
    public static class SearchFields
    {
        public const string Name = "filename";

        public const string Title = "title";
    }
}
