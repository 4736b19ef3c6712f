/*
 * Profile attributes for a new tab, carried under TabCreateRequest's profile key. String members
 * are optional and omitted when null. The numeric custom17 to custom20 and the boolean custom25 to
 * custom28 are value types, so NullValueHandling never drops them and they are always written, as
 * 0 and false when unset. Because every member is DisallowNull, reading a JSON null into any of
 * them throws rather than leaving the default.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class TabProfile
{
    /// <summary>
    /// Uses the same extension-data handling as TabCreateRequest: unmatched keys are captured on
    /// read and written back as top-level profile members, so extra fields can be passed without
    /// new properties.
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties { get; set; } = null!;

    [JsonProperty("author", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Author { get; set; }

    [JsonProperty("class", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    /// <summary>
    /// Properties follow the string order of their JSON keys (custom1, custom10, custom11 and so
    /// on), so a given custom number has to be found by its key, not by its position.
    /// </summary>
    [JsonProperty("custom1", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom1 { get; set; }

    [JsonProperty("custom10", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom10 { get; set; }

    [JsonProperty("custom11", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom11 { get; set; }

    [JsonProperty("custom12", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom12 { get; set; }

    [JsonProperty("custom13", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom13 { get; set; }

    [JsonProperty("custom14", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom14 { get; set; }

    [JsonProperty("custom15", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom15 { get; set; }

    [JsonProperty("custom16", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom16 { get; set; }

    /// <summary>
    /// custom17 to custom20 are double, not double?, so they cannot be left out: an untouched
    /// profile sends 0 for each, which in the JSON looks the same as a deliberate 0.
    /// </summary>
    [JsonProperty("custom17", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public double Custom17 { get; set; }

    [JsonProperty("custom18", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public double Custom18 { get; set; }

    [JsonProperty("custom19", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public double Custom19 { get; set; }

    /// <summary>
    /// custom2 sits between custom19 and custom20 only because of the key order; it is an ordinary
    /// optional string.
    /// </summary>
    [JsonProperty("custom2", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom2 { get; set; }

    [JsonProperty("custom20", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public double Custom20 { get; set; }

    [JsonProperty("custom21", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom21 { get; set; }

    [JsonProperty("custom22", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom22 { get; set; }

    [JsonProperty("custom23", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom23 { get; set; }

    [JsonProperty("custom24", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom24 { get; set; }

    /// <summary>
    /// custom25 to custom28 are plain bool with the same effect: each is always written, false when
    /// unset, and a JSON null in any of them makes deserialization fail.
    /// </summary>
    [JsonProperty("custom25", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool Custom25 { get; set; }

    [JsonProperty("custom26", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool Custom26 { get; set; }

    [JsonProperty("custom27", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool Custom27 { get; set; }

    [JsonProperty("custom28", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool Custom28 { get; set; }

    /// <summary>
    /// custom29 to custom31 are optional strings again, dropped when null.
    /// </summary>
    [JsonProperty("custom29", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom29 { get; set; }

    [JsonProperty("custom3", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom3 { get; set; }

    [JsonProperty("custom30", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom30 { get; set; }

    [JsonProperty("custom31", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom31 { get; set; }

    [JsonProperty("custom4", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom4 { get; set; }

    [JsonProperty("custom5", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom5 { get; set; }

    [JsonProperty("custom6", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom6 { get; set; }

    [JsonProperty("custom7", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom7 { get; set; }

    [JsonProperty("custom8", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom8 { get; set; }

    [JsonProperty("custom9", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom9 { get; set; }

    [JsonProperty("description", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    /// <summary>
    /// New profile keys can be added as DisallowNull plus Ignore properties to keep the same
    /// omit-when-null behavior, or passed through AdditionalProperties.
    /// </summary>
    [JsonProperty("subclass", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? Subclass { get; set; }
}
