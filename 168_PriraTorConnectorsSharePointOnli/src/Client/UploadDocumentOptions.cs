namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// What an upload sets on the new document beside its content: check-in comment, content type, field values and
/// permissions.
/// </summary>
public record UploadDocumentOptions
{
    public string? Comments { get; set; }
    public string? ContentType { get; set; }
    public IReadOnlyList<MetadataField>? Fields { get; set; }
    public IReadOnlyList<DocumentPermission>? Permissions { get; set; }
}
