/*
 * Holds the search bar's text, its hint and the search command, together with a Search object
 * created at construction.
 */
using PriraTor.UI.Wpf.Framework;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// View Model for the search bar, Manages input boundaries and Search execution commands 
/// </summary>
public class SearchBarViewModel : ObservableObject
{
    private string _searchTerm;
    private string _searchHint;

    public string SearchTerm
    {
        get => _searchTerm;
        set
        {
            // Notifies only when the text differs from the stored value.
            if (value != _searchTerm)
            {
                _searchTerm = value;
                NotifyPropertyChanged("SearchTerm");
            }
        }
    }

    public string SearchHint
    {
        get => _searchHint;
        set
        {
            if (value != _searchHint)
            {
                _searchHint = value;
                NotifyPropertyChanged("SearchHint");
            }
        }
    }

    /// <summary>
    /// Separate from SearchTerm above; nothing in this class copies the typed text into
    /// Search.SearchTerm.
    /// </summary>
    public Search Search { get; set; }
    public ICommand SearchCommand { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public SearchBarViewModel()
    {
        // Created here so Search is never null straight after construction.
        Search = new Search();
        // Goes through the setter, so the hint is stored and raises its notification.
        SearchHint = "Enter Search Here";
    }
}
