/*
 * Tab as returned by the server. Members marked Always must be present and non-null when reading,
 * and writing any of them while null throws. DisallowNull members may be absent but not null, and
 * the rest are optional. Enum members with StringEnumConverter are written as their names rather
 * than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.iManageWork.RestApi.Models;

public class Tab : IShortcut
{
    [JsonProperty("database", Required = Required.Always)]
    public string Database { get; set; } = null!;

    /// <summary>
    /// The type is nullable, but Required.Always without NullValueHandling makes serializing a null
    /// here throw JsonSerializationException, so it must be set before writing.
    /// </summary>
    [JsonProperty("default_security", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public DefaultSecurity? DefaultSecurity { get; set; }

    [JsonProperty("description", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("edit_date", Required = Required.Always)]
    public string EditDate { get; set; } = null!;

    [JsonProperty("effective_security", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public EffectiveSecurity? EffectiveSecurity { get; set; }

    [JsonProperty("folder_type", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? FolderType { get; set; }

    [JsonProperty("has_subfolders", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasSubfolders { get; set; }

    [JsonProperty("id", Required = Required.Always)]
    public string Id { get; set; } = null!;

    [JsonProperty("inherited_default_security", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public AccessRule? InheritedDefaultSecurity { get; set; }

    [JsonProperty("is_external", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsExternal { get; set; }

    /// <summary>
    /// There is no NullValueHandling here, so a null is written as an explicit JSON null instead of
    /// being dropped.
    /// </summary>
    [JsonProperty("is_external_as_normal", Required = Required.Default)]
    public bool? IsExternalAsNormal { get; set; }

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; } = null!;

    [JsonProperty("owner", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    /// <summary>
    /// OwnerDescription is Always while Owner is only DisallowNull, so a reply without
    /// owner_description fails to deserialize even when owner is absent too.
    /// </summary>
    [JsonProperty("owner_description", Required = Required.Always)]
    public string OwnerDescription { get; set; } = null!;

    [JsonProperty("parent_id", Required = Required.Always)]
    public string ParentId { get; set; } = null!;

    /// <summary>
    /// Free-form profile map: any key is kept, and nested JSON objects or arrays arrive as
    /// Newtonsoft JToken values rather than typed models.
    /// </summary>
    [JsonProperty("profile", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IDictionary<string, object?>? Profile { get; set; }

    [JsonProperty("project_custom1", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom1 { get; set; }

    [JsonProperty("project_custom2", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom2 { get; set; }

    [JsonProperty("project_custom3", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom3 { get; set; }

    /// <summary>
    /// Like IsExternalAsNormal, a null subtype is written as JSON null, while a set value is
    /// written by its enum name.
    /// </summary>
    [JsonProperty("subtype", Required = Required.Default)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TabSubtype? Subtype { get; set; }

    [JsonProperty("workspace_id", Required = Required.Always)]
    public string WorkspaceId { get; set; } = null!;

    [JsonProperty("workspace_name", Required = Required.Always)]
    public string WorkspaceName { get; set; } = null!;

    /// <summary>
    /// Unlike DefaultSecurity and Subtype, this property attaches no StringEnumConverter.
    /// </summary>
    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }
}
