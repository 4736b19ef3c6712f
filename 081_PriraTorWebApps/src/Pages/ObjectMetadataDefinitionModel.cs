/*
 * A definition holding nested member definitions; ItemConverterType applies the custom converter
 * to each array element.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Pages;

public sealed class ObjectMetadataDefinitionModel : MetadataDefinitionModel
{
    [JsonProperty(ItemConverterType = typeof(MetadataDefinitionModelConverter))]
    public MetadataDefinitionModel[] Members { get; set; }
}
