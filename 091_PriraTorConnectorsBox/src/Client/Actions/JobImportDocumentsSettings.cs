namespace PriraTor.Connectors.Box.Client.Actions;

using PriraTor.Connectors.Box.Library;
using Integrations.UI.BrowseWindow;

/// <summary>
/// Settings for the Job Import Documents action
/// </summary>
internal record JobImportDocumentsSettings
{
    /// <summary>
    /// Assigned through an object initializer by whoever builds these settings; null-forgiving here
    /// only silences the nullable warning.
    /// </summary>
    public IBrowseWindowSettings BrowseWindowSettings { get; init; } = null!;

    /// <summary>
    /// Null means no folder was chosen, not the root folder.
    /// </summary>
    public ItemMoniker? ImportFolder { get; init; }

    public int FileCountLimit { get; init; }

    public bool DeleteOnImport { get; init; }
}
