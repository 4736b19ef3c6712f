/*
 * Helpers for the connector's dialogs. One shows a search window modally and returns its selection
 * as the requested type. Another shows the browse window and reduces the chosen matter or folder
 * to its Id. The last merges a newly picked value into a field's display values, asking the user
 * whether to append or overwrite when multi-select is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Leap.UI.WPF;

static class DialogUtil
{
  public static bool? ShowSearchWindow<TData, TViewModel>(SearchWindowPresenter<TViewModel> browse_window_presenter, IContext context, ISetting position, out TData? selected_item)
    where TData : class
    where TViewModel : SearchWindowViewModel, new()
  {
    bool? result = context.GetService<IWindowManager>().ShowDialog(
      browse_window_presenter.View,
      position: position,
      owner_window_handle: context.OwnerWindowHandle,
      window_startup_location: WindowStartupLocation.CenterOwner);

    // The selection stays null unless the dialog returns true, or when SelectedItem is not a
    // TData.
    selected_item = null;
    if (result == true)
    {
      selected_item = browse_window_presenter.ViewModel.SelectedItem as TData;
    }

    return result;
  }

  public static (ActionResult result, String? value) ShowBrowseWindowForId(IContext context, IBrowseWindowBaseMediator mediator, string? root_folder_id = null, nint? owner_handle = null, IBrowseWindowSettings? browse_window_settings = null)
  {
    (ActionResult result, IViewerItem? item) = context.GetService<IBrowseWindowService>().ShowBrowseWindow(mediator, root_folder_id, owner_handle, browse_window_settings);

    string? value = null;

    // Only matter and folder items give a value; any other item, even under Okay, returns Okay
    // with a null value.
    if (result == ActionResult.Okay)
    {
      switch (item)
      {
        case LeapViewerItemMatter matter: value = matter.Id; break;
        case LeapViewerItemFolder folder: value = folder.Id; break;
      }
    }

    return (result, value);
  }

  public static ActionResult AppendOrOverwriteFieldValue(IContext context, List<string> display_values, string new_value, string delimiter, bool allow_multi_select)
  {
    // The user is asked only when multi-select is on and the first value is non-empty; otherwise
    // the list is replaced by the single new value.
    if (allow_multi_select && display_values.Any() && !String.IsNullOrEmpty(display_values[0]))
    {
      List<CustomMessageBoxButton> buttons = [];
      buttons.Add(new CustomMessageBoxButton("_Append To", "", true));
      buttons.Add(new CustomMessageBoxButton("_Overwrite", "", true));
      buttons.Add(new CustomMessageBoxButton("_Cancel", "", true));

      int result = context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing value detected", buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);
      // The result is the index of the pressed button in list order. For ["A"], new value "B" and
      // delimiter ";": 0 gives "A;B", 1 gives "B", and any other result returns Reject with the
      // values left unchanged.
      switch (result)
      {
        case 0:
          display_values[0] += delimiter + new_value;
          return ActionResult.Okay;

        case 1:
          display_values[0] = new_value;
          return ActionResult.Okay;

        default:
          return ActionResult.Reject;
      }
    }
    else
    {
      display_values.Clear();
      display_values.Add(new_value);
      return ActionResult.Okay;
    }
  }
}
