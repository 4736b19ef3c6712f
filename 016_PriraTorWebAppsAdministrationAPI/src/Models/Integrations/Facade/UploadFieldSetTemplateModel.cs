#nullable enable

using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Field set metadata used to describe a grouping of related upload metadata.
/// </summary>
public sealed class UploadFieldSetTemplateModel : UploadMetadataTemplateModel
{
    /// <summary>
    /// The <c>IntegrationFieldType</c>'s supported by this template value. <c>null</c> if not supported.
    /// </summary>
    [JsonProperty("fieldTypes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<string>? FieldTypes { get; set; }

    /// <summary>
    /// When enabled, the user configuring the upload template can configure the template to allow their configured value to be used when constructing upload templates.
    /// </summary>
    [JsonProperty("allowUserDefinedFields", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool AllowUserDefinedFields { get; set; }

    /// <summary>
    /// Defines the items value for a static value template entry.
    /// </summary>
    [JsonProperty("items", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<UploadMetadataTemplateModel>? Items { get; set; }

    /// <summary>
    /// Defines the templates value for a static value template entry.
    /// </summary>
    [JsonProperty("templates", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<UploadMetadataTemplateModel>? Templates { get; set; }
}
