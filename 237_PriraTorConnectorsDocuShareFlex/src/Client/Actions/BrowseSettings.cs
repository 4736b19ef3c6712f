using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions; 

/// <summary>
///     Settings for the file browse
/// </summary>
record BrowseSettings
{
    /// <summary>
    ///     Browse window settings
    /// </summary>
    public IBrowseWindowSettings? BrowseWindowSettings { get; init; }

    /// <summary>
    /// The folder to start searching
    /// </summary>
    public string? RootFolder { get; init; }
}
