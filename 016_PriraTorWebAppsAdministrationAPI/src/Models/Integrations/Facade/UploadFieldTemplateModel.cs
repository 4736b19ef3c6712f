using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Metadata template used when an PriraTor integration provides custom upload fields.
/// </summary>
public sealed class UploadFieldTemplateModel : UploadMetadataTemplateModel
{
    /// <summary>
    /// Indicates whether this field should default to a static value when no value is supplied.
    /// Used to control whether the UI will show a default-value input, or leave the field empty.
    /// </summary>
    [JsonProperty("defaultToStaticValue", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool DefaultToStaticValue { get; set; }

    /// <summary>
    /// The static value used when <see cref="DefaultToStaticValue"/> is enabled.
    /// </summary>
    [JsonProperty("staticValueDefault", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? StaticValueDefault { get; set; }

    /// <summary>
    /// The <c>IntegrationFieldType</c>'s supported by this template value. <c>null</c> if not supported.
    /// </summary>
    [JsonProperty("fieldTypes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<string>? FieldTypes { get; set; }

    /// <summary>
    /// The selected <c>IntegrationFieldType</c> or <c>null</c> if not supported.
    /// </summary>
    [JsonProperty("selectedType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SelectedType { get; set; }

    /// <summary>
    /// Defines the systemMandatory value for the field.
    /// </summary>
    [JsonProperty("systemMandatory", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool SystemMandatory { get; set; }

    /// <summary>
    /// Defines the systemMaxLength value for the field.
    /// </summary>
    [JsonProperty("systemMaxLength", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public int SystemMaxLength { get; set; }

    /// <summary>
    /// Defines the userMandatoryDefault value for the field.
    /// </summary>
    [JsonProperty("userMandatoryDefault", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool UserMandatoryDefault { get; set; }

    /// <summary>
    /// Defines the userMaxLengthDefault value for the field.
    /// </summary>
    [JsonProperty("userMaxLengthDefault", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public int UserMaxLengthDefault { get; set; }

    /// <summary>
    /// Indicates whether the field may be browsable.
    /// </summary>
    [JsonProperty("isBrowsable", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public required bool IsBrowsable { get; init; }
}
