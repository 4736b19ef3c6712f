using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;

/// <summary>
/// Shows the connector's search window through the application's window manager (written for the build: Search
/// calls it and no part held it), with the selection returned as an object.
/// </summary>
internal static class DialogUtil
{
    public static bool? ShowSearchWindow<TViewModel>(SearchWindowPresenter<TViewModel> search_window_presenter, IContext context, ISetting position, out object? selected_item)
        where TViewModel : SearchWindowViewModel, new()
    {
        bool? result = context.GetService<IWindowManager>().ShowDialog(
            search_window_presenter.View, position, context.OwnerWindowHandle,
            PriraTor.Connectors.Sdk.UI.WindowStartupLocation.CenterOwner);

        // Cleared before the check so a cancelled or closed dialog always yields null.
        selected_item = result == true ? search_window_presenter.ViewModel.SelectedItem : null;

        return result;
    }
}
