/*
 * Holds the state a search dialog binds to: the field, operator and term to search by, the columns
 * and sort, the results with their count, and flags for busy and refresh. Each settable property
 * raises a change notification only when the new value differs. A presenter watches those
 * notifications and sets the commands.
 */
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;

/// <summary>
/// TDataModel may be a nullable reference type, so SelectedItem and the items can be null.
/// </summary>
internal class SimpleSearchViewModel<TDataModel> : ObservableObject
    where TDataModel : class?
{
    private string? _windowTitle;
    private SearchField? _selectedSearchField;
    private SearchOperator? _selectedSearchOperator;
    private IList<SearchOperator>? _searchOperators;
    private string? _searchTerm;
    private ObservableCollection<DisplayMember>? _displayMembers;
    private DisplayMember? _sortingDisplayMember;
    private TDataModel? _selectedItem;
    private ObservableCollection<TDataModel>? _items;
    private int? _itemsCount;
    private bool _refreshOnNextSearch;
    private bool _allowRefresh;
    private bool _isBusy;

    public string? WindowTitle
    {
        get => _windowTitle;
        set
        {
            if (value != _windowTitle)
            {
                _windowTitle = value;
                NotifyPropertyChanged(nameof(WindowTitle));
            }
        }
    }

    /// <summary>
    /// A presenter reacts to changes of this property by rebuilding SearchOperators for the new
    /// field's data type.
    /// </summary>
    public SearchField? SelectedSearchField
    {
        get => _selectedSearchField;
        set
        {
            if (value != _selectedSearchField)
            {
                _selectedSearchField = value;
                NotifyPropertyChanged(nameof(SelectedSearchField));
            }
        }
    }

    /// <summary>
    /// Only subclasses can set this, so each search dialog fixes its searchable fields once, in its
    /// constructor.
    /// </summary>
    public IReadOnlyList<SearchField>? SearchFields { get; protected set; }

    public SearchOperator? SelectedSearchOperator
    {
        get => _selectedSearchOperator;
        set
        {
            if (value != _selectedSearchOperator)
            {
                _selectedSearchOperator = value;
                NotifyPropertyChanged(nameof(SelectedSearchOperator));
            }
        }
    }

    /// <summary>
    /// Compared by reference, so assigning a new list with the same operators still raises a
    /// change.
    /// </summary>
    public IList<SearchOperator>? SearchOperators
    {
        get => _searchOperators;
        set
        {
            if (value != _searchOperators)
            {
                _searchOperators = value;
                NotifyPropertyChanged(nameof(SearchOperators));
            }
        }
    }

    /// <summary>
    /// Kept as raw text; an integer field's term is parsed when the search runs.
    /// </summary>
    public string? SearchTerm
    {
        get => _searchTerm;
        set
        {
            if (value != _searchTerm)
            {
                _searchTerm = value;
                NotifyPropertyChanged(nameof(SearchTerm));
            }
        }
    }

    public ObservableCollection<DisplayMember>? DisplayMembers
    {
        get => _displayMembers;
        set
        {
            if (value != _displayMembers)
            {
                _displayMembers = value;
                NotifyPropertyChanged(nameof(DisplayMembers));
            }
        }
    }

    /// <summary>
    /// Starts at 200 and becomes the query's row limit; it is not checked against any range.
    /// </summary>
    private int _maxResults = 200;

    public int MaxResults
    {
        get => _maxResults;
        set
        {
            if (_maxResults != value)
            {
                _maxResults = value;
                NotifyPropertyChanged(nameof(MaxResults));
            }
        }
    }

    /// <summary>
    /// A sort is applied only when this member has a sort order; a null member or a null order
    /// means the query has no ordering.
    /// </summary>
    public DisplayMember? SortingDisplayMember
    {
        get => _sortingDisplayMember;
        set
        {
            if (value != _sortingDisplayMember)
            {
                _sortingDisplayMember = value;
                NotifyPropertyChanged(nameof(SortingDisplayMember));
            }
        }
    }

    /// <summary>
    /// Reference types are compared by reference here, so picking an equal but distinct row still
    /// raises a change.
    /// </summary>
    public TDataModel? SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (value != _selectedItem)
            {
                _selectedItem = value;
                NotifyPropertyChanged(nameof(SelectedItem));
            }
        }
    }

    /// <summary>
    /// Replaced as a whole after each search rather than refilled, which is what triggers the count
    /// update.
    /// </summary>
    public ObservableCollection<TDataModel>? Items
    {
        get => _items;
        set
        {
            if (value != _items)
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }
    }

    /// <summary>
    /// Null until the first result set arrives, so the view can tell no search yet from zero
    /// matches.
    /// </summary>
    public int? ItemsCount
    {
        get => _itemsCount;
        set
        {
            if (value != _itemsCount)
            {
                _itemsCount = value;
                NotifyPropertyChanged(nameof(ItemsCount));
            }
        }
    }

    /// <summary>
    /// Passed to the search function as its force-refresh argument and reset to false after a
    /// successful search.
    /// </summary>
    public bool RefreshOnNextSearch
    {
        get => _refreshOnNextSearch;
        set
        {
            if (value != _refreshOnNextSearch)
            {
                _refreshOnNextSearch = value;
                NotifyPropertyChanged(nameof(RefreshOnNextSearch));
            }
        }
    }

    public bool AllowRefresh
    {
        get => _allowRefresh;
        set
        {
            if (value != _allowRefresh)
            {
                _allowRefresh = value;
                NotifyPropertyChanged(nameof(AllowRefresh));
            }
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (value != _isBusy)
            {
                _isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }
    }

    /// <summary>
    /// Left null here; a presenter assigns all four before attaching its view.
    /// </summary>
    public ICommand? SearchCommand { get; set; }
    public ICommand? RefreshCommand { get; set; }
    public ICommand? OkCommand { get; set; }
    public ICommand? CancelCommand { get; set; }
}
