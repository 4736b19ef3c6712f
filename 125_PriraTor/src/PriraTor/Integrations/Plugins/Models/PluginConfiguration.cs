/*
 * Maps the JSON key "name" in a plugin's .config file onto Name.
 */
using Newtonsoft.Json;

namespace PriraTor.Integrations.Plugins.Models
{
    public class PluginConfiguration
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
