namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// Holds the template name read from the lookup settings; it is null when that setting was left
/// empty.
/// </summary>
internal record LookupMetadataAttributeSettings
{
    #region Properties =======================================

    /// <summary>
    /// Name of the Metadata type
    /// </summary>
    public string MetadataType { get; init; }

    #endregion Properties
}
