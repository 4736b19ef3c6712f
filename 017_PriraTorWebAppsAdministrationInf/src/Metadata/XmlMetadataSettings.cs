/*
 * Metadata settings for an XML source: a settable path and the fixed type "xml".
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Metadata;

public class XmlMetadataSettings : IMetadataSettings
{
    public string MetadataPath { get; set; }
    public string Type { get; } = "xml";
}
