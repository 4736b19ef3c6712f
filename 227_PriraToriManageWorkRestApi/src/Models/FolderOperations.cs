using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// What the signed-in user may do on a folder (GET .../folders/{id}/operations), as WorkspaceOperations for a workspace.
/// </summary>
public class FolderOperations
{
    [JsonProperty("add_folders", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool AddFolders { get; set; }
    [JsonProperty("change_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool ChangeName { get; set; }
    [JsonProperty("modify", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool Modify { get; set; }
    [JsonProperty("remove", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool Remove { get; set; }
}
