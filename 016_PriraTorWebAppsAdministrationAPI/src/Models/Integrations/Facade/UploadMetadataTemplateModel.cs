#nullable enable

using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Base metadata template used to describe upload fields and their representations.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("Field", typeof(UploadFieldTemplateModel))]
[JsonInheritance("FieldSet", typeof(UploadFieldSetTemplateModel))]
public abstract class UploadMetadataTemplateModel
{
    /// <summary>
    /// Gets or sets the name of the upload metadata.
    /// </summary>
    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    /// <summary>
    /// Indicates whether the user can define this metadata field when configuring document upload.
    /// </summary>
    [JsonProperty("isUserCustom", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool IsUserCustom { get; set; }

    /// <summary>
    /// The default static value template associated with this metadata configuration.
    /// </summary>
    [JsonProperty("templateName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? TemplateName { get; set; }
}
