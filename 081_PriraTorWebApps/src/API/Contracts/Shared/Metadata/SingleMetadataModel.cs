using Newtonsoft.Json;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// <see cref="T:MetadataItemModel"/> for items with values.
    /// </summary>
    public class SingleMetadataModel : MetadataItemModel
    {
        /// <summary>
        /// Discriminator matched by MetadataConverter when reading.
        /// </summary>
        public override string Type { get; } = "single";
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
