/*
 * A group of upload items, tagged "UploadFieldSet" in JSON. Templates and Items hold
 * IUploadMetadataItem, so sets can nest other sets.
 */
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Integrations.Upload;

public sealed class UploadMetadataFieldSet : IUploadMetadataItem
{
    /// <summary>
    /// Templates is required at construction, while Items may be left null.
    /// </summary>
    public required List<IUploadMetadataItem> Templates { get; set; }
    public bool AllowUserDefinedFields { get; set; }
    public bool IsIgnored { get; set; }
    public bool IsUserCustom { get; set; }
    public List<IUploadMetadataItem> Items { get; set; }
    public IReadOnlyList<string> FieldTypes { get; set; }
    public string Name { get; set; }
    public string TemplateName { get; set; }
}
