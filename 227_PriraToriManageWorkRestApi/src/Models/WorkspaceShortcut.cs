/*
 * Models a workspace shortcut as JSON read and written by Newtonsoft.Json. The shortcut carries
 * its own placement and display data: database, name, owner, parent id, view type, hidden and
 * subfolder flags, and default security. The full target workspace sits in Target. Every property
 * except Id is nullable and optional, so an absent or null key leaves it null. Null values are
 * left out when the object is serialised, so a round trip never adds keys that were missing.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// Id is marked Required.Always, so deserialising JSON without an id, or with id set to null,
/// throws a JsonSerializationException even though the property type is nullable. The wstype
/// comment lists the same strings held in FolderTypes, such as my_favorites for
/// FolderTypes.MyFavourites, while the property itself is typed as WsType. Unlike the plain bools
/// in WorkspaceOperations, the nullable bool flags here keep false apart from not reported. For
/// example, a missing is_hidden stays null rather than becoming false.
/// </summary>
public class WorkspaceShortcut : IShortcut
{
    /// <summary>
    /// Workspace Database.
    /// </summary>
    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }
    /// <summary>
    /// Workspace default security options.
    /// </summary>
    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }
    /// <summary>
    /// Contains the date/time of the last operation on the workspace.
    /// </summary>
    [JsonProperty("edit_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? EditDate { get; set; }
    /// <summary>
    /// Defines whether the workspace has subfolders.
    /// </summary>
    [JsonProperty("has_subfolders", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasSubfolders { get; set; }
    /// <summary>
    /// A shortcut node identification, such as id and library name.
    /// </summary>
    [JsonProperty("id", Required = Required.Always)]
    public string? Id { get; set; }
    /// <summary>
    /// Defines whether the workspace contains any subfolders being saved searches.
    /// </summary>
    [JsonProperty("is_container_saved_search", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsContainerSavedSearch { get; set; }
    /// <summary>
    /// Defines whether the workspace is a saved search.
    /// </summary>
    [JsonProperty("is_content_saved_search", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsContentSavedSearch { get; set; }
    /// <summary>
    /// Defines whether the workspace is hidden.
    /// </summary>
    [JsonProperty("is_hidden", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsHidden { get; set; }
    /// <summary>
    /// A workspace name.
    /// </summary>
    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }
    /// <summary>
    /// Contains the identification of the workspace owner: name or ID.
    /// </summary>
    [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }
    /// <summary>
    /// Contains the id of the parent folder.
    /// </summary>
    [JsonProperty("parent_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ParentId { get; set; }
    /// <summary>
    /// The target workspace of the shortcut.
    /// </summary>
    [JsonProperty("target", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public Workspace? Target { get; set; }
    /// <summary>
    /// Defines how the folder contents will be presented: as short/preview/full item list, detailed table with a number of columns. Available values: icon, short, full, table.
    /// </summary>
    [JsonProperty("view_type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ViewType { get; set; }
    /// <summary>
    /// Folder type identifier. Available values: regular, search, tab, category, my_matters and my_favorites.
    /// </summary>
    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }
}
