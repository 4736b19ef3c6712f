namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// Holds the template name and the multi-select attribute key; either is null when its setting was
/// empty.
/// </summary>
internal record LookupMetadataMultiSelectSettings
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
