#nullable enable

using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// Metadata configuration for field sets with support for nested items of type <see cref="UploadMetadataConfigurationModel"/>.
/// </summary>
public sealed class UploadFieldSetConfigurationModel : UploadMetadataConfigurationModel
{
    /// <summary>
    /// The <c>IntegrationFieldTypes</c> supported by this configuration value.
    /// </summary>
    [JsonProperty("fieldTypes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<string>? FieldTypes { get; set; }

    /// <summary>
    /// Defines the items value for the configuration value.
    /// </summary>
    [JsonProperty("items", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public IReadOnlyList<UploadMetadataConfigurationModel>? Items { get; set; }

    /// <summary>
    /// Defines the string value selected by the user.
    /// </summary>
    [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Value { get; set; }
}
