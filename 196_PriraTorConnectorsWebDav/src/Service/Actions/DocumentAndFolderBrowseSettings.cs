/*
 * Holds the two checkbox choices read from the browse settings.
 */
namespace PriraTor.Connectors.WebDav.Service.Actions;

internal record DocumentAndFolderBrowseSettings
{
    public bool BrowseFolders { get; init; }
    public bool BrowseDocuments { get; init; }
}
