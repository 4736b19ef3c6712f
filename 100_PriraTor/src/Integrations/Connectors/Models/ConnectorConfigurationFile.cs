/*
 * Root of the .config JSON read by TryLoadConfigurationFile; its connectors array fills
 * Connectors.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.Integrations.Connectors.Models
{
  [Serializable]
  public class ConnectorConfigurationFile
  {
    [JsonProperty("connectors")]
    public List<ConnectorConfiguration> Connectors { get; set; }
  }
}
