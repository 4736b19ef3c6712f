using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// One container on a folder's path (GET .../folders/{id}/path), from the workspace down.
/// </summary>
public class FolderPath
{
    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    /// <summary>
    /// Nullable, so an entry without "wstype" stays null.
    /// </summary>
    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }
}
