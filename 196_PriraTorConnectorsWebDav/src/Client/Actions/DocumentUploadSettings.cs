namespace PriraTor.Connectors.WebDav.Client.Actions;

/// <summary>
/// Document and file upload settings
/// </summary>
internal record DocumentUploadSettings
{
    /// <summary>
    /// Set only through an object initialiser, in LoadSettings.
    /// </summary>
    public Sdk.Client.ISetting FormPosition { get; init; } = null!;
}
