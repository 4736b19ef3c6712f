/*
 * Declares the document browse handler that BrowseFileSystem receives for the BrowseDocuments
 * action, limiting that browse to the single DOCUMENT object definition.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using SimpleIO;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;


internal class BrowseDocumentHandler : IFileSystemBrowseHandler
{
	public BrowseObjectDefinition[] ObjectDefinitions { get; } = [BrowseTypes.DOCUMENT];
}
