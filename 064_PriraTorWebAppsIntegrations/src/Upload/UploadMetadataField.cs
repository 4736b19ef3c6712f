/*
 * A single upload field, tagged "UploadField" in JSON. The mandatory flag and the max length each
 * come in three forms: effective, system and user default. Nothing here derives one form from
 * another.
 */
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Integrations.Upload;

public sealed class UploadMetadataField : IUploadMetadataItem
{
    public bool DefaultToStaticValue { get; set; }
    /// <summary>
    /// IsBrowsable is required and init-only, unlike the other members, so it must be set when the
    /// field is created.
    /// </summary>
    public required bool IsBrowsable { get; init; }
    public bool IsIgnored { get; set; }
    public bool IsUserCustom { get; set; }
    public bool Mandatory { get; set; }

    public bool SystemMandatory { get; set; }
    public bool UserMandatoryDefault { get; set; }
    public int MaxLength { get; set; }
    public int SystemMaxLength { get; set; }
    public int UserMaxLengthDefault { get; set; }
    public IReadOnlyList<string> FieldTypes { get; set; }
    public string Name { get; set; }
    public string SelectedType { get; set; }
    public string StaticValueDefault { get; set; }
    public string Value { get; set; }
    public string TemplateName { get; set; }
}
