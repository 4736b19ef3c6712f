/*
 * Root of the connector configuration JSON: its connectors array, deserialized into a list of
 * entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Manifest;

[Serializable]
public class ConnectorConfigurationFile
{
    [JsonProperty("connectors")]
    public required List<ConnectorConfiguration> Connectors { get; init; }
}
