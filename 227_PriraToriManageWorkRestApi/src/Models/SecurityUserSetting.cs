/*
 * Security entry for one user or group, used in both security requests and replies; every member
 * is optional and left out of the output when null, and missing keys never make deserialization
 * fail.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class SecurityUserSetting
{
    /// <summary>
    /// Numeric access value kept alongside the enum-typed AccessLevel below; the two are read
    /// independently, so nothing here keeps them in agreement.
    /// </summary>
    [JsonProperty("access", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? Access { get; set; }

    [JsonProperty("access_level", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public SecurityAccess? AccessLevel { get; set; }

    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }

    /// <summary>
    /// The JSON key is camel-case isExcluded, unlike the snake_case keys around it; changing the
    /// string changes the wire format.
    /// </summary>
    [JsonProperty("isExcluded", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsExcluded { get; set; }

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    [JsonProperty("sid", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Sid { get; set; }

    [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public SecurityType? Type { get; set; }
}
