/*
 * Init-only record holding four boolean browse flags, each false unless set, plus a user
 * identifier that may be null.
 */
namespace PriraTor.Connectors.iManageWork.Actions;

internal record DocumentAndFolderBrowseSettings
{
	public bool BrowseDocuments { get; init; }

	public bool BrowseFolders { get; init; }

	public bool BrowseTabs { get; init; }

	public bool BrowseWorkspaces { get; init; }

	public string? UserId { get; init; }
}
