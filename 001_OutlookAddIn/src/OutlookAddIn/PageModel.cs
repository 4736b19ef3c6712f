/*
 * Maps a JSON object's lowercase type, id and name keys onto three string properties.
 */
using System;
using Newtonsoft.Json;

namespace OutlookAddIn
{
    class PageModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
