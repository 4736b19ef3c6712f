using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// The profile a folder carries for the documents filed in it (Folder.Profile, UploadFolder.Profile).
/// </summary>
public class FolderProfile
{
    [JsonProperty("author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Author { get; set; }

    [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    [JsonProperty("subclass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SubClass { get; set; }
}
