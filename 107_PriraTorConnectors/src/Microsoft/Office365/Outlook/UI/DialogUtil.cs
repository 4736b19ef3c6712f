/*
 * Wraps two modal dialogs for the Outlook connector: an email picker shown through the window
 * manager service and a folder browser shown through the browse window service. Each hands back
 * the user's choice only when the dialog is confirmed, and null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Presenters;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI;

internal static class DialogUtil
{
    public static bool? ShowSelectEmailsWindow(SelectEmailsWindowPresenter browse_window_presenter,
        IContext context,
        WindowPosition position,
        out List<Message>? value_outs)
    {
        var result = context.GetService<IWindowManager>().ShowDialog(browse_window_presenter.View, position,
            context.OwnerWindowHandle);
        // ShowDialog returns a nullable bool, so a cancel or a null result both leave the output
        // null; only an explicit true copies the selected messages out.
        if (result == true)
        {
            value_outs = browse_window_presenter.SelectedItems.Select(x => x.DataSource).ToList();
        }
        else
        {
            value_outs = null;
        }

        return result;
    }

    public static FolderSelection? ShowFolderBrowseWindow(IContext context,
        OutlookFolderWindowMediator mediator,
        string? root_folder_id,
        IBrowseWindowSettings settings)
    {
        (ActionResult action_result, PriraTor.Integrations.UI.BrowseWindow.ViewModels.IViewerItem view_item) result = context.GetService<IBrowseWindowService>()
            .ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);

        if (result.action_result == ActionResult.OK)
        {
            // Confirming on any item other than a folder throws instead of returning null, so a
            // null result means the dialog was not confirmed.
            if (result.view_item is OutlookViewerItemFolder item)
            {
                return new FolderSelection(item.Folder.Id);
            }
            else
            {
                throw new Exception("Selected view item " + result.view_item.GetType().FullName + " is not supported");
            }
        }

        return null;
    }
}

public record FolderSelection(string Id);
