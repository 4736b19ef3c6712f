/*
 * One connector entry of the configuration JSON, mapping the keys id, displayName and enabled onto
 * init-only properties.
 */
using System;

namespace PriraTor.Connectors.Manifest;

[Serializable]
public class ConnectorConfiguration
{
    [Newtonsoft.Json.JsonProperty("id")]
    public required string Id { get; init; }
    
    [Newtonsoft.Json.JsonProperty("displayName")]
    public required string DisplayName { get; init; }
    
    [Newtonsoft.Json.JsonProperty("enabled")]
    public required bool Enabled { get; init; } = true;
}
