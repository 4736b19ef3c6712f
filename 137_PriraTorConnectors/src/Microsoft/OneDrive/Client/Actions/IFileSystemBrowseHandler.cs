using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

/// <summary>
/// Exposes handlers that can provide information about the various file systems
/// </summary>
internal interface IFileSystemBrowseHandler
{
    /// <summary>
    /// Gets the object definitions used for a browse window
    /// </summary>
    BrowseObjectDefinition[] ObjectDefinitions { get; }
}
