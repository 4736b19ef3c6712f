// Written for the build: MetadataExtensions.MetadataHasValue in the extension form that the indexing
// stages (056) call it in.
namespace PriraTor.WebApps.Metadata
{
    public static class MetadataValueExtensions
    {
        public static bool MetadataHasValue(this IMetaDataItem? item) => MetadataExtensions.MetadataHasValue(item);
    }
}
