/*
 * A key/value pair of optional strings, written by MetadataAttributeConverter as one JSON
 * property.
 */
namespace PriraTor.WebApps.API.Contracts.Metadata
{
    public class MetadataAttributeModel
    {
        public string? Key { get; set; }

        public string? Value { get; set; }
    }
}
