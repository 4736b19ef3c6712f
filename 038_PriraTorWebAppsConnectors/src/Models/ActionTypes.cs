namespace PriraTor.WebApps.Connectors.Models;

/// <summary>
/// The kind of a registered action, by the SDK interface it was registered as.
/// </summary>
public enum ActionTypes
{
    BrowseNodes,
    DownloadDocument,
    LookupValues,
    SearchNodes,
    TableQuery,
    UploadDocument,
    Validation,
}
