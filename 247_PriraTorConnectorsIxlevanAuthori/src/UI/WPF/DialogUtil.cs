using PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF
{
    /// <summary>
    /// Written for the build (as the Authority Altitude connector's DialogUtil.ShowSimpleSearch): opens the search
    /// presenter's window as a modal dialog owned by the context's window, and hands back the picked item when the user
    /// confirmed.
    /// </summary>
    internal static class DialogUtil
    {
        public static bool? ShowSearchWindow<TDataModel, TViewModel>(SearchWindowPresenter<TDataModel, TViewModel> presenter, IContext context, ISetting position, out TDataModel selected_item)
            where TDataModel : class
            where TViewModel : SearchWindowViewModel<TDataModel>, new()
        {
            selected_item = null;
            var result = context.GetService<IWindowManager>().ShowDialog(presenter.View, position, context.OwnerWindowHandle);
            if (result == true)
            {
                selected_item = presenter.ViewModel.SelectedItem;
            }

            return result;
        }
    }
}
