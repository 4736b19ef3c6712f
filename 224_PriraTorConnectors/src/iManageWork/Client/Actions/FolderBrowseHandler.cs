/*
 * Shows the iManage browse window in folder mode for the configured user, opening at the
 * configured root folder. The picked shortcut comes back with Complete, and a window closed
 * without a choice gives Incomplete with no shortcut.
 */
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;

#pragma warning disable CS8603

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    class FolderBrowseHandler : IBrowseHandler
    {
        public (ActionResult, IShortcut?) ShowWindow(IContext context, BrowseDocumentOrFolderSettings browse_document_or_folder_settings, IRestClient client, List<string> display_values, List<string> hidden_values)
        {
            var browse_window = new iManageBrowseWindowMediator(context, client, browse_document_or_folder_settings.UserId, BrowseTypes.FOLDER);
            var folder = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, IShortcut>(context, browse_window, browse_document_or_folder_settings.RootFolder, browse_document_or_folder_settings.BrowseWindowSettings);
            return folder is null ? (ActionResult.Incomplete, null) : (ActionResult.Complete, folder);
        }
    }
}
