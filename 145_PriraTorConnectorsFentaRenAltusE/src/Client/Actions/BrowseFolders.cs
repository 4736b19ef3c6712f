/*
 * Handles the folder browse: opens a folder-typed browse window over the supplied client, starting
 * at the configured root folder, and returns the chosen folder's FolderNumber as the only display
 * value.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

internal class BrowseFolders : IBrowseItemsHandler
{
    public ActionResult ShowWindow(IContext context, BrowseItemsSettings settings, IAltusEcmClient client, List<string> display_values, List<string> hidden_values)
    {
        AltusEcmBrowseWindowMediator mediator = new AltusEcmBrowseWindowMediator(context.Logger, client, BrowseTypes.FOLDER);
        Folder folder = DialogUtil.ShowBrowseWindow<Folder>(context, mediator, settings.RootFolder, settings.BrowseWindowSettings);
        context.Logger.LogInformation("Showing Browse Form");
        // A null folder means nothing was chosen, so display_values is left as it was and Error is
        // returned. After a choice, the list is cleared first so that it holds exactly one value.
        if (folder != null)
        {
            display_values.Clear();
            display_values.Add(folder.FolderNumber);
            return ActionResult.Success;
        }
        return ActionResult.Error;
    }
}
