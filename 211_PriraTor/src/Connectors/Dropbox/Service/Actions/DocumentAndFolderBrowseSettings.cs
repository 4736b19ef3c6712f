/*
 * Holds the two browse checkboxes that decide which node kinds are selectable.
 */
namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    internal record DocumentAndFolderBrowseSettings
    {
        public bool BrowseFolders   { get; init; }
        public bool BrowseDocuments { get; init; }
    }
}
