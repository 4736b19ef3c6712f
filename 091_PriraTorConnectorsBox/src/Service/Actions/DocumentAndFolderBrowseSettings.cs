/*
 * Immutable pair of flags saying whether documents and folders are selectable.
 */
namespace PriraTor.Connectors.Box.Service.Actions;

internal record DocumentAndFolderBrowseSettings
{
	public bool BrowseFolders { get; init; }

	public bool BrowseDocuments { get; init; }
}
