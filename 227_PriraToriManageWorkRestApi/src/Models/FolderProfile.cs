using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// The profile a folder carries for the documents filed in it (Folder.Profile, UploadFolder.Profile).
/// </summary>
public class FolderProfile
{
    [JsonProperty("author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Author { get; set; }

    [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    [JsonProperty("subclass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SubClass { get; set; }

    /// <summary>The numbered custom properties (1 to 30), sent and read as "custom1" ... "custom30".</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> Customs { get; } = new();

    /// <summary>The descriptions of the custom properties' values, read from "custom1_description" ...</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> CustomDescriptions { get; } = new();

    [JsonExtensionData]
    private IDictionary<string, JToken> _members = new Dictionary<string, JToken>();

    [OnDeserialized]
    private void ReadCustoms(StreamingContext context) => CustomPropertiesJson.Read(_members, Customs, CustomDescriptions);

    [OnSerializing]
    private void WriteCustoms(StreamingContext context) => CustomPropertiesJson.Write(_members, Customs);
}
