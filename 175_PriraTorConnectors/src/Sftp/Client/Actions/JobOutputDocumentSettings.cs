using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sftp.Client.Actions;

/// <summary>
/// Used for passing arguments between events
/// </summary>
internal record JobOutputDocumentSettings
{
    /// <summary>
    /// Save the window position between sessions
    /// </summary>
    public required ISetting FormPosition { get; init; }

    /// <summary>
    /// The folder on the FTP server to output to
    /// </summary>
    public required string OutputFolder { get; init; }
}
