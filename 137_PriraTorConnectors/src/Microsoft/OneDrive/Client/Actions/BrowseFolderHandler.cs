/*
 * Supplies the object types a file-system browse offers: drives, then folders.
 */
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal class BrowseFolderHandler : IFileSystemBrowseHandler
{
	public BrowseObjectDefinition[] ObjectDefinitions { get; } = new BrowseObjectDefinition[2] { BrowseTypes.DRIVE, BrowseTypes.FOLDER };
}
