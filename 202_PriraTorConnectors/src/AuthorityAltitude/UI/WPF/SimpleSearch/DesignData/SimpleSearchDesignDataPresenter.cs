/*
 * Supplies a search presenter whose view model holds fixed sample data instead of real results.
 */
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch.DesignData;

internal class SimpleSearchDesignDataPresenter : SimpleSearchPresenter<object, SimpleSearchViewModel<object>>
{
    public SimpleSearchDesignDataPresenter()
    {
        ViewModel = new SimpleSearchDesignDataViewModel();
    }
}
