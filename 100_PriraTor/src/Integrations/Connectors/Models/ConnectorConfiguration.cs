/*
 * One connector entry from the JSON .config file beside an assembly; Enabled stays true when its
 * key is absent.
 */
using System;
using Newtonsoft.Json;

namespace PriraTor.Integrations.Connectors.Models
{
  [Serializable]
  public class ConnectorConfiguration
  {
    [JsonProperty("id")]
    public string Id { get; set; }
    [JsonProperty("displayName")]
    public string DisplayName { get; set; }
    [JsonProperty("enabled")]
    public bool Enabled { get; set; } = true;
  }
}
