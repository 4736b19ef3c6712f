/*
 * Abstract root of a definition tree whose JSON form carries a "type" discriminator, mapping
 * "single", "collection" and "object" to the three sealed subclasses when reading and writing.
 */
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API.Contracts.Metadata.Definitions
{
    /// <summary>
    /// Newtonsoft cannot create an abstract type, so reading needs this converter to pick the
    /// subclass.
    /// </summary>
    [JsonConverter ( typeof ( JsonInheritanceConverter ), "type" )]
    [JsonInheritance ( "single", typeof ( SingleMetadataDefinition ) )]
    [JsonInheritance ( "collection", typeof ( CollectionMetadataDefinition ) )]
    [JsonInheritance ( "object", typeof ( ObjectMetadataDefinition ) )]
    public abstract class MetadataDefinition
    {
        public string? Id { get; set; }
    }
}
