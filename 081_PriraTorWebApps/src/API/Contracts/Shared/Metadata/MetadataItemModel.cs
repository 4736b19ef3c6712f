using Newtonsoft.Json;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// A metadata item as the API carries it. Type is the discriminator ("single", "collection",
    /// "object") that MetadataConverter reads to pick the concrete model.
    /// </summary>
    [JsonConverter(typeof(MetadataConverter))]
    public abstract class MetadataItemModel
    {
        [JsonProperty("type")]
        public abstract string Type { get; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("attributes")]
        public MetadataAttributeModel[] Attributes { get; set; }
    }

    /// <summary>
    /// A metadata item that holds a list of items.
    /// </summary>
    public class CollectionMetadataModel : MetadataItemModel
    {
        public override string Type { get; } = "collection";

        [JsonProperty("value")]
        public MetadataItemModel[] Values { get; set; }
    }

    /// <summary>
    /// One attribute of a metadata item: a key and its value.
    /// </summary>
    public class MetadataAttributeModel
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
