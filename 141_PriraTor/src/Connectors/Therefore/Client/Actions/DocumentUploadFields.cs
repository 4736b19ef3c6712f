namespace PriraTor.Connectors.Therefore.Client.Actions;

/// <summary>
/// Upload settings for one document. The category is carried both as an ID and as a name, and the
/// comment and line-item index path may be null.
/// </summary>
internal record DocumentUploadFields
{
    /// <summary>
    ///     The category identifier
    /// </summary>
    public int CategoryId { get; init; }

    /// <summary>
    ///     The category name
    /// </summary>
    public string CategoryName { get; init; } = null!;

    /// <summary>
    ///     The parent document where the resulting document is to be filed
    /// </summary>
    public int ParentDocument { get; init; }

    /// <summary>
    ///     The comment
    /// </summary>
    public string? Comment { get; init; }

    /// <summary>
    ///     An index path to the line items to add data to
    /// </summary>
    public string? LineItemsIndexPath { get; init; }
}
