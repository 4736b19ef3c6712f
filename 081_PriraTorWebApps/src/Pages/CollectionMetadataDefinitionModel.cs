/*
 * A definition holding one nested definition, which the custom converter reads because its type is
 * abstract.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Pages;

public sealed class CollectionMetadataDefinitionModel : MetadataDefinitionModel
{
    [JsonConverter(typeof(MetadataDefinitionModelConverter))]
    public MetadataDefinitionModel Member { get; set; }
}
