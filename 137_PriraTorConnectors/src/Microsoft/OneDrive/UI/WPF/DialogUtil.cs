/*
 * Helpers that open the connector's modal search and browse windows and turn the user's choice
 * into a result. The search helper returns the dialog's own outcome together with the chosen item.
 * The browse helpers turn the selected viewer item into its underlying Graph object, or into an
 * IdHandler of ids. The last helper merges a newly chosen value into a field's displayed values,
 * and asks whether to append or overwrite when multi-select already holds a value. Each dialog is
 * parented to the context's owner window.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Graph;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;

internal static class DialogUtil
{
    /// <summary>
    /// Returns the dialog's raw result; selected_item is filled only when that result is true, and
    /// it is null when the chosen item is not a TData.
    /// </summary>
    public static bool? ShowSearchWindow<TData, TViewModel>(
        SearchWindowPresenter<TViewModel> browse_window_presenter, IContext context,
        ISetting position, out TData selected_item)
        where TData : class
        where TViewModel : SearchWindowViewModel, new()
    {
        bool? show_dialog = context.GetService<IWindowManager>().ShowDialog(browse_window_presenter.View, position,
            context.OwnerWindowHandle, WindowStartupLocation.CenterOwner);

        selected_item = null;

        if (show_dialog.GetValueOrDefault())
        {
            selected_item = browse_window_presenter.ViewModel.SelectedItem as TData;
        }

        return show_dialog;
    }

    /// <summary>
    /// Returns the underlying Graph object of a chosen site, folder or document; any other outcome
    /// or item type, such as a drive, user or root, gives null. The cast to TReturnType throws if
    /// the caller's type does not match that object.
    /// </summary>
    public static TReturnType ShowBrowseWindow<TBrowseWindowBaseMediator, TReturnType>(IContext context,
        TBrowseWindowBaseMediator mediator,
        string root_folder_id,
        IBrowseWindowSettings settings)
        where TBrowseWindowBaseMediator : IBrowseWindowBaseMediator
        where TReturnType : class
    {
        (ActionResult result, IViewerItem location) item = context.GetService<IBrowseWindowService>()
            .ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);
        TReturnType selected_item = null;

        if (item.result == ActionResult.Successful)
        {
            selected_item = item.location switch
            {
                OneDriveViewerItemSite site => (TReturnType)site.BaseObject,
                OneDriveViewerItemFolder site_drive => (TReturnType)site_drive.BaseObject,
                OneDriveViewerItemDocument site_drive_list_item => (TReturnType)site_drive_list_item.BaseObject,
                _ => null
            };
        }

        return selected_item;
    }

    /// <summary>
    /// is_ok reports whether the window succeeded, but result can still be null in that case, when
    /// the chosen item is not one of the mapped types.
    /// </summary>
    public static (bool? is_ok, IdHandler result) ShowBrowseWindowForId<TBrowseWindowBaseMediator>(IContext context,
        TBrowseWindowBaseMediator mediator, string root_folder_id,
        IBrowseWindowSettings settings)
        where TBrowseWindowBaseMediator : IBrowseWindowBaseMediator
    {
        (ActionResult result, IViewerItem location) item = context.GetService<IBrowseWindowService>()
            .ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);
        IdHandler return_string = null;

        if (item.result == ActionResult.Successful)
        {
            // A site gives only its own id; a drive gives its root item id, the drive id and the
            // user id; folders and documents give their item id, the drive id from their parent
            // reference and the user id. The drive-root item is not a subtype of the drive item,
            // so it maps to null.
            return_string = item.location switch
            {
                OneDriveViewerItemSite site => new IdHandler(site.Id, null, null),
                OneDriveViewerItemDrive drive =>
                    new IdHandler((drive.BaseObject as Drive)?.Root?.Id, drive.Id, drive.UserId),
                OneDriveViewerItemFolder folder =>
                    new IdHandler((folder.BaseObject as DriveItem)?.Id,
                        (folder.BaseObject as DriveItem)?.ParentReference.DriveId,
                        folder.UserId),
                OneDriveViewerItemDocument document =>
                    new IdHandler((document.BaseObject as DriveItem)?.Id,
                        (document.BaseObject as DriveItem)?.ParentReference.DriveId, document.UserId),
                _ => null
            };
        }

        return (item.result == ActionResult.Successful, return_string);
    }


    /// <summary>
    /// Merges new_value into display_values in place; the result is Cancelled only when the user
    /// cancels the prompt.
    /// </summary>
    public static ActionResult AppendOrOverwriteFieldValue(IContext context, List<string> display_values,
        string new_value,
        string delimiter, bool allow_multi_select)
    {
        // The prompt appears only when multi-select is on and the first value is non-empty;
        // otherwise the list is replaced by the single new value.
        if (allow_multi_select && display_values.Any() && !string.IsNullOrEmpty(display_values[0]))
        {
            List<CustomMessageBoxButton> custom_message_box_buttons = [];
            custom_message_box_buttons.Add(new CustomMessageBoxButton("_Append To", "", true));
            custom_message_box_buttons.Add(new CustomMessageBoxButton("_Overwrite", "", true));
            custom_message_box_buttons.Add(new CustomMessageBoxButton("_Cancel", "", true));

            int response = context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing value detected",
                custom_message_box_buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);

            // The order in which the buttons were added sets the response index: 0 appends, 1
            // overwrites, and any other value cancels and leaves the list unchanged.
            switch (response)
            {
                case 0:
                    // Only the first entry is extended: ["a"] with delimiter ";" and new value "b"
                    // becomes ["a;b"].
                    display_values[0] = display_values[0] + delimiter + new_value;
                    return ActionResult.Successful;
                case 1:
                    display_values[0] = new_value;
                    return ActionResult.Successful;
                default:
                    return ActionResult.Cancelled;
            }
        }
        else
        {
            // Clearing first drops every earlier entry, including those after the first.
            display_values.Clear();
            display_values.Add(new_value);
        }

        return ActionResult.Successful;
    }
}
