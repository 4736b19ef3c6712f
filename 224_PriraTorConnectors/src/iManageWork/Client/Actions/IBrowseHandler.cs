using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

/// <summary>
/// The window that BrowseDocumentOrFolder shows: documents (DocumentBrowseHandler) or folders
/// (FolderBrowseHandler). Gives Complete with the picked item, or Incomplete with null.
/// </summary>
internal interface IBrowseHandler
{
    (ActionResult Result, IShortcut? Selection) ShowWindow(IContext context, BrowseDocumentOrFolderSettings browse_document_or_folder_settings, IRestClient client, List<string> display_values, List<string> hidden_values);
}
