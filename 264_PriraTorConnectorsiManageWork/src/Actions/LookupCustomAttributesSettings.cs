namespace PriraTor.Connectors.iManageWork.Actions;

/// <summary>
/// Represents the request for looking up all possible choices for a specific custom attribute.
/// </summary>
internal record LookupCustomAttributesSettings
{
    /// <summary>
    /// Gets the number of the custom attribute to look up.
    /// </summary>
    public int CustomAttributeNumber { get; init; }

    /// <summary>
    /// Parent name that narrows the choices; it stays null if not set.
    /// </summary>
    public string ParentCustomAttributeName { get; init; }

    /// <summary>
    /// Cap on the number of results; it is zero if not set.
    /// </summary>
    public int MaxResults { get; init; }
}
