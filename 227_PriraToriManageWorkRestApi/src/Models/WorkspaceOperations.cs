/*
 * Describes which operations the current user may perform on a workspace, as flags read from and
 * written to JSON by Newtonsoft.Json. Each snake_case key maps to a bool. Required.Default lets
 * any key be absent, and an absent key leaves its flag at false.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// The properties are non-nullable bools, so a JSON null is skipped under NullValueHandling.Ignore
/// and the flag stays false. A false therefore means either denied or not reported. When the object
/// is serialised, every flag is always written, because a bool is never null.
/// </summary>
public class WorkspaceOperations
{
    /// <summary>
    /// Defines whether the user can add folders to the workspace.
    /// </summary>
    [JsonProperty("add_folders", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool AddFolders { get; set; }
    /// <summary>
    /// Defines whether the user can change the workspace name.
    /// </summary>
    [JsonProperty("change_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool ChangeName { get; set; }
    /// <summary>
    /// Defines whether the user can modify the workspace properties and default security options.
    /// </summary>
    [JsonProperty("modify", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool Modify { get; set; }
    /// <summary>
    /// Defines whether the user can remove this workspace.
    /// </summary>
    [JsonProperty("remove", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool Remove { get; set; }
    /// <summary>
    /// Defines whether user can remove folders from the workspace.
    /// </summary>
    [JsonProperty("remove_folders", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool RemoveFolders { get; set; }
    /// <summary>
    /// Defines whether the user can modify default security options for the workspace.
    /// </summary>
    [JsonProperty("set_default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool SetDefaultSecurity { get; set; }
    /// <summary>
    /// Defines whether the user can modify security options for the workspace.
    /// </summary>
    [JsonProperty("set_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool SetSecurity { get; set; }
    /// <summary>
    /// Defines whether the user can update if a shortcut contains the target folder content or not.
    /// </summary>
    [JsonProperty("update_content_shortcut", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool UpdateContentShortcut { get; set; }
}
