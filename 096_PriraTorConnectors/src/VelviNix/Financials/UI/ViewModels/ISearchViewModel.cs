/*
 * A search view model exposing its result columns as an observable collection.
 */
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;

public interface ISearchViewModel
{
    public ObservableCollection<SearchResultColumnViewModel> SearchResultColumns { get; }
}
