using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.WebDav.Client.Actions;

/// <summary>
/// Document and file browse settings
/// </summary>
internal record DocumentAndFolderBrowseSettings
{
    /// <summary>
    /// Set only through object initialisers; LoadSettings always assigns both members.
    /// </summary>
    public ISetting FormPosition { get; init; } = null!;

    public string DefaultPath { get; init; } = null!;
}
