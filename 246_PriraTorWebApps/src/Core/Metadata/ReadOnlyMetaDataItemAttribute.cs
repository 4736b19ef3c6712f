/*
 * Attribute implementation whose key and value are exposed through get-only properties.
 */
namespace PriraTor.WebApps.Metadata
{
    public class ReadOnlyMetaDataItemAttribute : IMetaDataItemAttribute
    {
        public string Key { get; }
        public string Value { get; }
    }
}
