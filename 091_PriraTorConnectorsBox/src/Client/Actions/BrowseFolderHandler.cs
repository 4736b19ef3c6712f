/*
 * Declares a browse handler that offers only folder objects in the browse window.
 */
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.Client.Actions;

internal class BrowseFolderHandler : IFileSystemBrowseHandler
{
	public BrowseObjectDefinition[] ObjectDefinitions { get; } = [BrowseTypes.FOLDER];
}
