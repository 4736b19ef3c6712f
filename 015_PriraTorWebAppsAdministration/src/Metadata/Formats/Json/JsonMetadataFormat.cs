/*
 * A JSON metadata format type with no members of its own, implementing IMetadataFormat.
 */
namespace PriraTor.WebApps.Administration.Metadata.Formats.Json
{
    public class JsonMetadataFormat : IMetadataFormat
    {
    }
}
