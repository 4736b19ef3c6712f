/*
 * Holds a type/value pair that Newtonsoft.Json writes as lowercase "type" and "value".
 */
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class Claim
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
