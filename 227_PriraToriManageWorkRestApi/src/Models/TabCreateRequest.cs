/*
 * Body for creating a tab. Null strings and a null profile are left out of the JSON, while the
 * non-nullable enum and bool are always sent, at their default values if never set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.iManageWork.RestApi.Models;

public class TabCreateRequest
{
    /// <summary>
    /// On read, JSON members with no matching property land here; on write, its entries are emitted
    /// as extra top-level members, and a null dictionary adds nothing.
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties { get; set; } = null!;

    /// <summary>
    /// This is a value type, so Ignore never applies: when unset it is sent as the enum's zero
    /// member, written by name.
    /// </summary>
    [JsonProperty("default_security", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TabCreateRequestDefaultSecurity DefaultSecurity { get; set; }

    [JsonProperty("description", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    /// <summary>
    /// It starts as null, so the key is omitted unless a value is assigned.
    /// </summary>
    [JsonProperty("edit_date", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string EditDate { get; set; } = null!;

    /// <summary>
    /// It is always sent, so an untouched request sends false.
    /// </summary>
    [JsonProperty("is_external_as_normal", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool IsExternalAsNormal { get; set; }

    [JsonProperty("name", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; } = null!;

    [JsonProperty("owner", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Owner { get; set; } = null!;

    [JsonProperty("profile", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public TabProfile? Profile { get; set; }

    [JsonProperty("project_custom1", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom1 { get; set; }

    [JsonProperty("project_custom2", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom2 { get; set; }

    [JsonProperty("project_custom3", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? ProjectCustom3 { get; set; }
}
