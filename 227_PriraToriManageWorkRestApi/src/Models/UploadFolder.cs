/*
 * Folder body in which every member is optional: nulls are omitted from the JSON and missing keys
 * never make deserialization fail, so only the fields a caller sets are sent.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class UploadFolder
{
    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }

    /// <summary>
    /// Unlike Tab's DefaultSecurity, this property attaches no StringEnumConverter.
    /// </summary>
    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("email", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Email { get; set; }

    /// <summary>
    /// It is nullable, so leaving it unset omits the key, unlike TabCreateRequest, where the bool
    /// is always sent.
    /// </summary>
    [JsonProperty("is_external_as_normal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsExternalAsNormal { get; set; }

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    [JsonProperty("parent_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? ParentId { get; set; }

    [JsonProperty("profile", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public FolderProfile? Profile { get; set; }
}
