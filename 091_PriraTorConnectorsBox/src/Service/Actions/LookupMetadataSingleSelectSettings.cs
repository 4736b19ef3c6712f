namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// Holds the template name and the single-choice attribute key; an empty setting is kept as null.
/// </summary>
internal record LookupMetadataSingleSelectSettings
{
    #region Properties =======================================

    /// <summary>
    /// Name of the Metadata type
    /// </summary>
    public string MetadataType { get; init; }

    /// <summary>
    /// Name of the Metadata attribute
    /// </summary>
    public string AttributeName { get; init; }

    #endregion Properties
}
