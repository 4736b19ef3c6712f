/*
 * An XML metadata format type with no members of its own, implementing IMetadataFormat.
 */
namespace PriraTor.WebApps.Administration.Metadata.Formats.Xml
{
    public class XmlMetadataFormat : IMetadataFormat
    {
    }
}
