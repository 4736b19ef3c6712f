namespace PriraTor.Connectors.SharePointOnline.Service.Actions;

/// <summary>
/// The service upload's action settings, as LoadSettings reads them.
/// </summary>
internal record UploadDocumentProviderSettings
{
    public bool CreateMissingFolders { get; init; }

    public NamingConflictActions NamingConflictAction { get; init; }

    public bool BypassDocumentUpload { get; init; }
}
