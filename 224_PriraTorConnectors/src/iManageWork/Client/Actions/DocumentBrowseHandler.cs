/*
 * Shows an iManage browse window limited to documents, starting from the configured root folder
 * and user. It returns the chosen shortcut with Success, or Cancel with no shortcut when nothing
 * is chosen.
 */
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

internal class DocumentBrowseHandler : IBrowseHandler
{
    public (ActionResult, IShortcut?) ShowWindow(
        IContext context, 
        BrowseDocumentOrFolderSettings browse_document_or_folder_settings, 
        IRestClient client,
        List<string> display_values, 
        List<string> hidden_values)
    {
        var restClient = client;
        // The mediator receives only the document browse type, so the window offers documents, not
        // folders, for selection.
        var d = new iManageBrowseWindowMediator(
            context,
            restClient,
            browse_document_or_folder_settings.UserId,
            [BrowseTypes.DOCUMENT]);
        var folder = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, IShortcut> (context, d, browse_document_or_folder_settings.RootFolder, browse_document_or_folder_settings.BrowseWindowSettings);
        // The window helper returns null when the user makes no selection; that case maps to
        // Cancel.
        if (folder == null)
        {
            return (ActionResult.Cancel, null);
        }
        return (ActionResult.Success, folder);
    }
}
