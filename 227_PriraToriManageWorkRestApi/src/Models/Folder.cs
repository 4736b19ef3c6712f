/*
 * Maps a folder as the folder and children endpoints return it. All members are optional on read,
 * and null ones are omitted on write. Nested security and profile objects, and the wstype value,
 * are read into their own types.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// A folder (wstype "folder" whose folder_type is not "tab"), as the folder endpoints and the children lists return it.
/// </summary>
public class Folder : IShortcut
{
    /// <summary>
    /// Null! only silences the nullable warning. With Required.Default, a reply without "id" leaves
    /// Id null despite its non-nullable type, and the same holds for Name.
    /// </summary>
    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; } = null!;

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; } = null!;

    [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }

    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    /// <summary>
    /// Kept as the raw string the server sends.
    /// </summary>
    [JsonProperty("folder_type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? FolderType { get; set; }

    /// <summary>
    /// Nullable, so a missing member (null) stays distinct from false.
    /// </summary>
    [JsonProperty("has_subfolders", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasSubfolders { get; set; }

    [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    [JsonProperty("parent_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ParentId { get; set; }

    /// <summary>
    /// Read as a nested object. It stays null when absent.
    /// </summary>
    [JsonProperty("profile", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public FolderProfile? Profile { get; set; }

    [JsonProperty("workspace_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? WorkspaceId { get; set; }

    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }
}
