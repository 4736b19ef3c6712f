using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// A workspace (matter), as the workspace endpoints, searches and children lists return it.
/// </summary>
public class Workspace : IShortcut
{
    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; } = null!;

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; } = null!;

    [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    [JsonProperty("custom1", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom1 { get; set; }

    [JsonProperty("custom2", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom2 { get; set; }

    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }

    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }
}
