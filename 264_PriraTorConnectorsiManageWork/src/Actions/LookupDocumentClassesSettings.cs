namespace PriraTor.Connectors.iManageWork.Actions;

/// <summary>
/// Represents the request for looking up document classes.
/// </summary>
internal record LookupDocumentClassesSettings
{
    /// <summary>
    /// Parent name that narrows the classes; it stays null if not set.
    /// </summary>
    public string ParentDocumentClassName { get; init; }

    public int MaxResults { get; init; }
}
