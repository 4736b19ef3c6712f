namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

/// <summary>
/// Selection flags read from the browse action's check boxes; documents default to selectable and
/// folders do not.
/// </summary>
internal record DocumentAndFolderBrowseSettings
{
    /// <summary>
    /// BrowseFolders.
    /// </summary>
    public bool BrowseFolders{ get; init; }

    /// <summary>
    /// BrowseDocuments
    /// </summary>
    public bool BrowseDocuments { get; init; }
}
