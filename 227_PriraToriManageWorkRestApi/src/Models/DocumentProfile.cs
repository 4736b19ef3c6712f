/*
 * Maps a document's profile to and from JSON with Newtonsoft attributes. Every named field is
 * optional on read, and a null value is left out on write, so only the fields that are set are
 * sent. JSON members that match no property, including the numbered custom fields, collect in an
 * extension-data dictionary. After deserialization, CustomPropertiesJson.Read fills Customs and
 * CustomDescriptions from that dictionary. Before serialization, Write copies Customs back into
 * the dictionary so they go out with the other members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// A document's profile: the fields sent with an upload or a profile update (UploadDocument.DocumentProfile) and read
/// back on a document (Document derives from it).
/// </summary>
public class DocumentProfile
{
    /// <summary>
    /// Required.Default lets the member be missing, and NullValueHandling.Ignore omits it when
    /// null. Every property below follows the same pattern.
    /// </summary>
    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    [JsonProperty("author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Author { get; set; }

    [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Class { get; set; }

    [JsonProperty("subclass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SubClass { get; set; }

    [JsonProperty("comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Comment { get; set; }

    /// <summary>
    /// Left null when the JSON has no create_date, rather than set to a default date.
    /// </summary>
    [JsonProperty("create_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? CreateDate { get; set; }

    [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Database { get; set; }

    [JsonProperty("edit_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? EditDate { get; set; }

    [JsonProperty("extension", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Extension { get; set; }

    [JsonProperty("last_user", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? LastUser { get; set; }

    [JsonProperty("location", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Location { get; set; }

    [JsonProperty("operator", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Operator { get; set; }

    /// <summary>
    /// A long, so sizes above 2 GB still fit.
    /// </summary>
    [JsonProperty("size", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public long? Size { get; set; }

    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Type { get; set; }

    [JsonProperty("document_number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public long? DocumentNumber { get; set; }

    /// <summary>The numbered custom properties (1 to 30), sent and read as "custom1" ... "custom30".</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> Customs { get; } = new();

    /// <summary>The descriptions of the custom properties' values, read from "custom1_description" ...</summary>
    [JsonIgnore]
    public CustomPropertyValues<string?> CustomDescriptions { get; } = new();

    /// <summary>
    /// Newtonsoft stores every unmatched member here on read and writes its entries out as
    /// top-level members on write. This dictionary is the only place where the custom fields exist
    /// in JSON form.
    /// </summary>
    [JsonExtensionData]
    private IDictionary<string, JToken> _members = new Dictionary<string, JToken>();

    /// <summary>
    /// Runs after all members are read, so _members is complete when the custom values are
    /// extracted.
    /// </summary>
    [OnDeserialized]
    private void ReadCustoms(StreamingContext context) => CustomPropertiesJson.Read(_members, Customs, CustomDescriptions);

    /// <summary>
    /// Runs before the members are written, so the values in Customs are placed into _members in
    /// time to be serialized.
    /// </summary>
    [OnSerializing]
    private void WriteCustoms(StreamingContext context) => CustomPropertiesJson.Write(_members, Customs);
}
