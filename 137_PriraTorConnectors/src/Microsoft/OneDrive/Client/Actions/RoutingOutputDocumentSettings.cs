using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

/// <summary>
/// This is a typed definition of the ActionSettings so that we only need to refer to these properties elsewhere
/// and not traverse the ActionSettings. This makes the code cleaner.
/// </summary>
internal record RoutingOutputDocumentSettings
{
    /// <summary>
    /// Typed view of the stored settings; OutputFolder and ParentDocument hold serialised IdHandler
    /// values or null, never an empty string.
    /// </summary>
    public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
    public string? OutputFolder { get; init; }
    public UploadMode UploadMode { get; init; }
    public string? ParentDocument { get; init; }
}
