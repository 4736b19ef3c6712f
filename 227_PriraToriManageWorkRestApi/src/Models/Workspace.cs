/*
 * Maps a workspace to and from JSON. Its named members are optional and omitted when null. Members
 * without a property, such as custom3 and above and the descriptions, go into an extension-data
 * dictionary. After reading, the custom fields are unpacked from that dictionary into Customs and
 * CustomDescriptions. custom1 and custom2 bind to their own properties instead, so they are copied
 * into Customs separately. Before writing, Customs is written back into the dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// A workspace (matter), as the workspace endpoints, searches and children lists return it.
/// </summary>
public class Workspace : IShortcut
{
    /// <summary>
    /// Null! only silences the nullable warning. A reply without "id" or "name" leaves these
    /// properties null.
    /// </summary>
    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; } = null!;

    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; } = null!;

    [JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; set; }

    [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    [JsonProperty("subclass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SubClass { get; set; }

    /// <summary>
    /// Because these members have their own properties, Newtonsoft never puts custom1 or custom2
    /// into _members.
    /// </summary>
    [JsonProperty("custom1", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom1 { get; set; }

    [JsonProperty("custom2", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Custom2 { get; set; }

    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }

    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Owner { get; set; }

    [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WsType? WsType { get; set; }

    /// <summary>The numbered custom properties (1 to 30), sent and read as "custom1" ... "custom30".</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> Customs { get; } = new();

    /// <summary>The descriptions of the custom properties' values, read from "custom1_description" ...</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> CustomDescriptions { get; } = new();

    /// <summary>
    /// Receives every JSON member that has no matching property. Read draws the custom values from
    /// it, and Write fills it before output.
    /// </summary>
    [JsonExtensionData]
    private IDictionary<string, JToken> _members = new Dictionary<string, JToken>();

    [OnDeserialized]
    private void ReadCustoms(StreamingContext context)
    {
        // Read runs first and the two assignments run after it, so slots 1 and 2 always end up
        // holding Custom1 and Custom2, even when those are null.
        CustomPropertiesJson.Read(_members, Customs, CustomDescriptions);
        // Custom1 and Custom2 have members of their own.
        Customs[1] = Custom1;
        Customs[2] = Custom2;
    }

    [OnSerializing]
    private void WriteCustoms(StreamingContext context) => CustomPropertiesJson.Write(_members, Customs);
}
