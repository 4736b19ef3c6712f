/*
 * SharePoint internal field names used in search queries: object type, file name and title.
 */
namespace PriraTor.Connectors.SharePoint2016.Library.Search
{
    public static class SearchFields
    {
        public const string ObjectType = "FSObjType";
        public const string Name = "FileLeafRef";
        public const string Title = "Title";
    }
}
