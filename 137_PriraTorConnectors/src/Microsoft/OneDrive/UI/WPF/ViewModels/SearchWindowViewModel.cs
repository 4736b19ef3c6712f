/*
 * Holds the bindable state of a search dialog: fields, operators, term, displayed columns, sort
 * column, result items, paging and busy flags. Each notifying setter stores the value and calls
 * ObservableObject's NotifyPropertyChanged only when the new value differs, which avoids redundant
 * binding updates. No search logic lives here; the four commands are plain settable ICommand
 * properties supplied by subclasses or callers.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

internal class SearchWindowViewModel : ObservableObject
{
    private string _windowTitle;
    private SearchField _selectedSearchField;
    private SearchOperator _selectedSearchOperator;
    private IList<SearchOperator> _searchOperators;
    private string _searchTerm;
    private ObservableCollection<DisplayMember>? _displayMembers;
    /// <summary>
    /// Starts at 200; a field initializer raises no notification, so bindings read it on first
    /// access.
    /// </summary>
    private int _maxResults = 200;
    private DisplayMember? _sortingDisplayMember;
    private object? _selectedItem;
    private ObservableCollection<object>? _items;
    private int? _itemsCount;
    private bool _refreshOnNextSearch;
    private bool _allowRefresh;
    private bool _isBusy;

    /// <summary>Gets or sets the window's title.</summary>
    /// <value>The window's title.</value>
    public string WindowTitle
    {
        get => _windowTitle;
        set
        {
            // String equality compares contents, so assigning an equal title notifies nothing.
            if (value == _windowTitle) 
                return;
            _windowTitle = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>Gets or sets the selected search field.</summary>
    /// <value>The selected search field.</value>
    public SearchField? SelectedSearchField
    {
        get => _selectedSearchField;
        set
        {
            if (value == _selectedSearchField) 
                return;
            _selectedSearchField = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>Gets the search fields.</summary>
    /// <value>The search fields.</value>
    public IReadOnlyList<SearchField> SearchFields { get; protected set; }

    /// <summary>Gets or sets the selected search operator.</summary>
    /// <value>The selected search operator.</value>
    public SearchOperator? SelectedSearchOperator
    {
        get => _selectedSearchOperator;
        set
        {
            if (value == _selectedSearchOperator) 
                return;
            _selectedSearchOperator = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>Gets the search operators.</summary>
    /// <value>The search operators.</value>
    public IList<SearchOperator> SearchOperators
    {
        get => _searchOperators;
        set
        {
            if (value == _searchOperators) 
                return;
            _searchOperators = value;
            NotifyPropertyChanged();
        }
    }

    public string SearchTerm
    {
        get => _searchTerm;
        set
        {
            if (value == _searchTerm) 
                return;
            _searchTerm = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<DisplayMember>? DisplayMembers
    {
        get => _displayMembers;
        set
        {
            // Replacing the collection with a new instance notifies, while adding or removing
            // columns relies on the collection's own change events.
            if (value == _displayMembers) 
                return;
            _displayMembers = value;
            NotifyPropertyChanged();
        }
    }

    public int MaxResults
    {
        get => _maxResults;
        set
        {
            if (value == _maxResults) 
                return;
            _maxResults = value;
            NotifyPropertyChanged();
        }
    }

    public DisplayMember? SortingDisplayMember
    {
        get => _sortingDisplayMember;
        set
        {
            if (value == _sortingDisplayMember) 
                return;
            _sortingDisplayMember = value;
            NotifyPropertyChanged();
        }
    }

    public object? SelectedItem
    {
        get => _selectedItem;
        set
        {
            // Comparison is by reference because the type is object, so assigning a fresh boxed
            // value type always notifies even when equal.
            if (value == _selectedItem) 
                return;
            _selectedItem = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<object>? Items
    {
        get => _items;
        set
        {
            // Only a new collection instance triggers notification; in-place edits rely on
            // ObservableCollection's events.
            if (value == _items) 
                return;
            _items = value;
            NotifyPropertyChanged();
        }
    }

    public int? ItemsCount
    {
        get => _itemsCount;
        set
        {
            // Lifted comparison treats null as distinct from 0, so moving from null to 0 notifies.
            if (value != _itemsCount)
            {
                _itemsCount = value;
                NotifyPropertyChanged();
            }
        }
    }

    public bool RefreshOnNextSearch
    {
        get => _refreshOnNextSearch;
        set
        {
            if (value == _refreshOnNextSearch) 
                return;
            _refreshOnNextSearch = value;
            NotifyPropertyChanged();
        }
    }

    public bool AllowRefresh
    {
        get => _allowRefresh;
        set
        {
            if (value == _allowRefresh) 
                return;
            _allowRefresh = value;
            NotifyPropertyChanged();
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (value == _isBusy) 
                return;
            _isBusy = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Gets or sets the search command.
    /// </summary>
    /// <value>The search command.</value>
    public ICommand SearchCommand { get; set; }

    public ICommand RefreshCommand { get; set; }

    public ICommand OkCommand { get; set; }

    public ICommand CancelCommand { get; set; }

}
