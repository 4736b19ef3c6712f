namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// Mapping back to configuration
/// </summary>
internal record PropertyMenuItemLookupSettings
{
    /// <summary>
    /// Class name of object type
    /// </summary>
    public string LookupClassName { get; init; }

    /// <summary>
    /// Property name of lookup field
    /// </summary>
    public string LookupPropertyName { get; init; }
}
