/*
 * Holds init-only flags for browsing documents, folders, tabs and workspaces, plus an optional
 * user id.
 */
namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal record DocumentAndFolderBrowseSettings {
    public bool BrowseDocuments { get; init; }

    public bool BrowseFolders { get; init; }

    public bool BrowseTabs { get; init; }

    public bool BrowseWorkspaces { get; init; }

    public string? UserId { get; init; }
}
