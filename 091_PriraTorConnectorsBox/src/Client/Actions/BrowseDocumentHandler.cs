/*
 * Declares a browse handler that offers only document objects in the browse window.
 */
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.Client.Actions;

internal class BrowseDocumentHandler : IFileSystemBrowseHandler
{
	public BrowseObjectDefinition[] ObjectDefinitions { get; } = [BrowseTypes.DOCUMENT];
}
