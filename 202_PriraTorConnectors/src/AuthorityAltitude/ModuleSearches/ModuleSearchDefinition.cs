/*
 * One module search entry deserialized from ModuleSearches.json by
 * ModuleSearchDefinitionsRepository. It holds an id that FindById matches case-insensitively, a
 * display name, an endpoint path, and lists of search and display fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.Connectors.AuthorityAltitude.ModuleSearches
{
    internal sealed class ModuleSearchDefinition
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("endpointPath")]
        public string EndpointPath { get; set; }

        [JsonProperty("searchFields")]
        public IReadOnlyList<SearchField> SearchFields { get; set; }

        [JsonProperty("displayFields")]
        public IReadOnlyList<DisplayField> DisplayFields { get; set; }
    }
}
