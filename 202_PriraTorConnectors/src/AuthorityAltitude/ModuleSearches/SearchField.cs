/*
 * Describes one search field of a module search definition, bound from camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace PriraTor.Connectors.AuthorityAltitude.ModuleSearches
{
    internal sealed class SearchField
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("dataType")]
        public FieldDataTypes DataType { get; set; }
    }
}
