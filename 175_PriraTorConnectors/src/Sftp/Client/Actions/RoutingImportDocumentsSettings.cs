using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sftp.Client;

namespace PriraTor.Connectors.Sftp.Client.Actions;

/// <summary>
/// Used for passing arguments between events
/// </summary>
internal record RoutingImportDocumentsSettings
{
    /// <summary>
    /// Save the window position between sessions
    /// </summary>
    public required ISetting FormPosition { get; init; }

    /// <summary>
    /// The folder on the FTP server to import from
    /// </summary>
    public required string ImportFolder { get; init; }

    /// <summary>
    /// Specify a limit to the number of files to import from the folder.  If 0, no limit.
    /// </summary>
    public required int FileCountLimit { get; init; }

    /// <summary>
    /// If true, we will remove the file from the FTP server after import
    /// </summary>
    public required bool DeleteOnImport { get; init; }
}
