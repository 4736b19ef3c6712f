/*
 * Builds a search presenter, then replaces the view model its base constructor wired up with the
 * sample design view model.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF
{
using ViewModels;

    internal class DesignSearchWindowPresenter : SearchWindowPresenter<SearchWindowViewModel>
    {
        public DesignSearchWindowPresenter()
        {
            ViewModel = new DesignSearchWindowViewModel();
        }

    }
}
