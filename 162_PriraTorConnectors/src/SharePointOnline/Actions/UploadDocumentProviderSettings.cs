namespace PriraTor.Connectors.SharePointOnline.Actions;

internal record UploadDocumentProviderSettings
{
    /// <summary>
    /// Create folders that do not exist in the remote system. folders are created with same name as specified in "Folder path" setting
    /// </summary>
    public bool CreateMissingFolders { get; init; }

    public NamingConflictActions NamingConflictAction { get; init; }

    /// <summary>
    /// This setting on top of the <see cref="NamingConflictAction"/> to decide if the provider will upload the document at all
    /// </summary>
    public bool BypassDocumentUpload { get; init; }
}
