using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// Import settings loaded once per call from the action's string settings.
/// </summary>
internal record RoutingImportDocumentsSettings
{
    /// <summary>
    /// Lookup dialog configuration
    /// </summary>
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }

    /// <summary>
    /// Folder to import Documents
    /// </summary>
    public string ImportFolder { get; init; }

    /// <summary>
    /// Maximum number of files to import
    /// </summary>
    public int FileCountLimit { get; init; }

    /// <summary>
    /// Remove the documents post import
    /// </summary>
    public bool DeleteOnDownload { get; init; }
}
