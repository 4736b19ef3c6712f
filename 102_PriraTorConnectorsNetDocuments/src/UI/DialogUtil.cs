/*
 * Shows modal NetDocuments pickers and turns what the user chose into a value the caller can use.
 * The search dialog gives back the view model's selected item. The browse window's selected viewer
 * item gives back either its BaseObject or its Id. Selecting a repository, cabinet, workspace,
 * folder or document counts as a result, while any other item or a non-OK close gives null.
 * AppendOrOverwriteFieldValue asks the user whether a new value should be added to or replace the
 * first entry of an existing field value list, and it edits that list in place.
 */
namespace PriraTor.Connectors.NetDocuments.UI
{
    using Connectors.Sdk.Client;
	using Connectors.Sdk.Core;
	using Connectors.Sdk.UI;
    using PriraTor.Connectors.NetDocuments.UI.WPF;
    using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
    using PriraTor.Integrations.UI.BrowseWindow;
    using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
    using System.Collections.Generic;
    using System.Linq;
    
    internal static class DialogUtil
    {
        /// <summary>
        /// Shows the presenter's View through the window manager as a modal dialog centered on the
        /// owner window and returns the dialog's own result, so null, false and true all pass
        /// through to the caller unchanged.
        /// </summary>
        public static bool? ShowSearchWindow<TData, TViewModel>(IContext context, SearchWindowPresenter<TViewModel> browse_window_presenter, ISetting position, out TData? selected_item)
            where TData : class
            where TViewModel : SearchWindowViewModel, new()
        {
            bool? result = context.GetService<IWindowManager>().ShowDialog(
                browse_window_presenter.View, position, context.OwnerWindowHandle,
                PriraTor.Connectors.Sdk.UI.WindowStartupLocation.CenterOwner);

            // Cleared first so the out parameter is assigned on every path; a false or null dialog
            // result leaves it null.
            selected_item = null;

            if (result == true)
            {
                // Uses as, so a selected item that is not a TData gives null instead of throwing.
                selected_item = browse_window_presenter.ViewModel.SelectedItem as TData;
            }

            return result;
        }

        /// <summary>
        /// Same OK check and item-type switch as the Id overload below, but returns the item's
        /// BaseObject instead of its Id.
        /// </summary>
        public static TReturnType? ShowBrowseWindow<TReturnType>(IContext context, IBrowseWindowBaseMediator mediator, string root_folder_id, IBrowseWindowSettings settings)
            where TReturnType : class
    {
            var dialog_result = context.GetService<IBrowseWindowService>().ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);
            TReturnType? result = null;
            if (dialog_result.ActionResult == PriraTor.Connectors.Sdk.Client.ActionResult.OK)
            {
                switch (dialog_result.SelectedViewerItem)
                {
                    case NetDocumentsViewerItemRepository object_item:
                        // Explicit cast: a BaseObject of another type throws InvalidCastException,
                        // whereas a null BaseObject simply yields null.
                        result = (TReturnType)object_item.BaseObject;
                        break;
                    case NetDocumentsViewerItemCabinet object_item:
                        result = (TReturnType)object_item.BaseObject;
                        break;
                    case NetDocumentsViewerItemWorkspace object_item:
                        result = (TReturnType)object_item.BaseObject;
                        break;
                    case NetDocumentsViewerItemFolder object_item:
                        result = (TReturnType)object_item.BaseObject;
                        break;
                    case NetDocumentsViewerItemDocument object_item:
                        result = (TReturnType)object_item.BaseObject;
                        break;
                }
            }

            return result;
        }

        /// <summary>The browse window with its default settings.</summary>
        public static string? ShowBrowseWindowForId(IContext context, IBrowseWindowBaseMediator mediator, string root_folder_id) =>
            ShowBrowseWindowForId(context, mediator, root_folder_id, (IBrowseWindowSettings)null!);

        /// <summary>The form the search settings call: browseId is the id the window opens at; the window keeps no
        /// tree id of its own, so treeId has no counterpart.</summary>
        public static string? ShowBrowseWindowForId(IContext context, IBrowseWindowBaseMediator mediator, string browseId, string? treeId) =>
            ShowBrowseWindowForId(context, mediator, browseId, (IBrowseWindowSettings)null!);

        /// <summary>
        /// Both other overloads end here with null settings. Only an OK result with one of the five
        /// NetDocuments viewer item types yields an Id; every other case returns null.
        /// </summary>
        public static string? ShowBrowseWindowForId(IContext context, IBrowseWindowBaseMediator mediator, string root_folder_id, IBrowseWindowSettings settings)
        {
            var dialog_result = context.GetService<IBrowseWindowService>().ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, settings);
            string? result = null;
            if (dialog_result.ActionResult == PriraTor.Connectors.Sdk.Client.ActionResult.OK)
            {
                switch (dialog_result.SelectedViewerItem)
                {
                    case NetDocumentsViewerItemRepository object_item:
                        result = object_item.Id;
                        break;
                    case NetDocumentsViewerItemCabinet object_item:
                        result = object_item.Id;
                        break;
                    case NetDocumentsViewerItemWorkspace object_item:
                        result = object_item.Id;
                        break;
                    case NetDocumentsViewerItemFolder object_item:
                        result = object_item.Id;
                        break;
                    case NetDocumentsViewerItemDocument object_item:
                        result = object_item.Id;
                        break;
                }
            }

            return result;
        }

        public static PriraTor.Connectors.Sdk.Client.ActionResult AppendOrOverwriteFieldValue(IContext context, List<string> display_values, string new_value, string delimiter, bool allow_multi_select)
        {
            // The user is asked only when multi-select is allowed and the first entry holds text;
            // a null or empty first entry is treated as having no value.
            if (allow_multi_select && display_values.Any() && !string.IsNullOrEmpty(display_values[0]))
            {
                var buttons = new List<CustomMessageBoxButton>();
                buttons.Add(new("_Append To", "", true));
                buttons.Add(new("_Overwrite", "", true));
                buttons.Add(new("_Cancel", "", true));
                // Results 0 and 1 are handled as Append To and Overwrite, the first two buttons
                // added; any other result, the Cancel button included, cancels and leaves the list
                // untouched.
                var result = context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing value detected", buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);

                switch (result)
                {
                    case 0:
                        // Only the first entry changes. For example, ["A", "X"] with delimiter ";"
                        // and new value "B" becomes ["A;B", "X"], while Overwrite would give ["B",
                        // "X"].
                        display_values[0] = display_values[0] + delimiter + new_value;
                        return PriraTor.Connectors.Sdk.Client.ActionResult.OK;
                    case 1:
                        display_values[0] = new_value;
                        return PriraTor.Connectors.Sdk.Client.ActionResult.OK;
                    default:
                        return PriraTor.Connectors.Sdk.Client.ActionResult.Cancel;
                }
            }
            else
            {
                // The whole list is replaced, not just its first entry. For example, ["", "X"]
                // with new value "B" becomes ["B"], and an empty list also becomes ["B"].
                display_values.Clear();
                display_values.Add(new_value);
                return PriraTor.Connectors.Sdk.Client.ActionResult.OK;
            }
        }
    }
}
