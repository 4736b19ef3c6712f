#nullable enable

using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Base metadata configuration model used for upload metadata and allows storing of the
/// selected representation used by PriraTor during upload or certain webapp integration operations.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("Field", typeof(UploadFieldConfigurationModel))]
[JsonInheritance("FieldSet", typeof(UploadFieldSetConfigurationModel))]
public abstract class UploadMetadataConfigurationModel
{
    /// <summary>
    /// The display name of this metadata configuration element.
    /// </summary>
    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    /// <summary>
    /// Indicates whether the user has opted to ignore this field.
    /// </summary>
    [JsonProperty("isIgnored", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool IsIgnored { get; set; }

    /// <summary>
    /// Indicates whether the configuration is custom or based on a static template.
    /// </summary>
    [JsonProperty("isUserCustom", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool IsUserCustom { get; set; }

    /// <summary>
    /// The name of the static-value template associated with this metadata configuration.
    /// </summary>
    [JsonProperty("templateName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? TemplateName { get; set; }
}
