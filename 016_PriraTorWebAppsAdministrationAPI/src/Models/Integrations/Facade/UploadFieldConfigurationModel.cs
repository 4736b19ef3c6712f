using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Metadata configuration model returned for an PriraTor Upload Field value.
/// </summary>
public sealed class UploadFieldConfigurationModel : UploadMetadataConfigurationModel
{
    /// <summary>
    /// The <c>IntegrationFieldTypes</c> supported by this configuration value.
    /// </summary>
    [JsonProperty("fieldTypes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<string>? FieldTypes { get; set; }

    /// <summary>
    /// The <c>IntegrationFieldType</c> selected by the user.
    /// </summary>
    [JsonProperty("selectedType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? SelectedType { get; set; }

    /// <summary>
    /// Defines the mandatory value for the configuration value.
    /// </summary>
    [JsonProperty("mandatory", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool Mandatory { get; set; }

    /// <summary>
    /// Defines the maxLength value for the configuration value.
    /// </summary>
    [JsonProperty("maxLength", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public int MaxLength { get; set; }

    /// <summary>
    /// Defines the selected value for the configuration value.
    /// </summary>
    [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Value { get; set; }

    /// <summary>
    /// Indicates whether the field supports interactive browse functionality.
    /// </summary>
    [JsonProperty("isBrowsable", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required bool IsBrowsable { get; init; }
}
