namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// One filter condition for a profile search, pairing a field type with the property name and value
/// to match.
/// </summary>
internal record ProfileSearchFilter
{
    /// <summary>
    /// Field type to filter on
    /// </summary>
    public ProfileSearchFields Field { get; init; }

    /// <summary>
    /// Property name to filter on
    /// </summary>
    public string Property { get; init; }

    /// <summary>
    /// Property value to filter on
    /// </summary>
    public string Value { get; init; }
}
