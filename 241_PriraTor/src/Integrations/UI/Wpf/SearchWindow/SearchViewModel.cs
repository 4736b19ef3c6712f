using System.Collections.Generic;
using System.Collections.ObjectModel;

using PriraTor.UI.Wpf.Framework;
using PriraTor.Integrations.UI.Wpf.Controls;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Provides presentation logic for the search window
/// </summary>
public class SearchViewModel<TEntity> : ObservableObject where TEntity : class
{
    #region Property(ies) - WindowTitle
    private string _windowTitle;

    /// <summary>
    /// Gets or sets the window title
    /// </summary>
    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value, nameof(WindowTitle));
    }
    #endregion Property(ies) - WindowTitle

    #region Property(ies) - IsBusy

    /// <summary>
    /// This field is public, so anything that writes to it directly skips the change notification
    /// that the command predicates depend on.
    /// </summary>
    public bool _isBusy;

    /// <summary>
    /// Gets or sets a value that indicates whether search is in progress
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        // Command availability is re-evaluated whenever this value changes, so it must always be
        // set through the property.
        set => SetValueProperty(ref _isBusy, value, nameof(IsBusy));
    }
    #endregion Property(ies) - IsBusy

    #region Property(ies) - SortedColumn
    private SortableDataGridColumnViewModel _sortedColumn;

    /// <summary>
    /// Gets or sets the sorted column
    /// </summary>
    public SortableDataGridColumnViewModel SortedColumn
    {
        get => _sortedColumn;
        set => SetProperty(ref _sortedColumn, value, nameof(SortedColumn));
    }
    #endregion Property(ies) - SortedColumn

    #region Property(ies) - SortableColumns
    private ObservableCollection<SortableDataGridColumnViewModel> _sortableColumns;

    /// <summary>
    /// Gets or sets the sortable columns
    /// </summary>
    public ObservableCollection<SortableDataGridColumnViewModel> SortableColumns
    {
        get => _sortableColumns;
        set => SetProperty(ref _sortableColumns, value, nameof(SortableColumns));
    }
    #endregion Property(ies) - SortableColumns

    #region Property(ies) - HasFilterApplied

    /// <summary>
    /// This field is public, so writing to it directly raises no change notification.
    /// </summary>
    public bool _hasFilterApplied;

    /// <summary>
    /// Gets or sets a value that indicates whether filters have been defined
    /// </summary>
    public bool HasFilterApplied
    {
        get => _hasFilterApplied;
        set => SetValueProperty(ref _hasFilterApplied, value, nameof(HasFilterApplied));
    }
    #endregion Property(ies) - HasFilterApplied

    #region Property(ies) - SearchableFields
    private IReadOnlyList<SearchableField> _searchableFields;

    /// <summary>
    /// Gets or sets group of searchable fields
    /// </summary>
    public IReadOnlyList<SearchableField> SearchableFields
    {
        get => _searchableFields;
        set => SetProperty(ref _searchableFields, value, nameof(SearchableFields));
    }
    #endregion Property(ies) - SearchableFields

    #region Property(ies) - SelectedSearchField
    private SearchableField _selectedSearchField;

    /// <summary>
    /// Gets or sets selected searchable field
    /// </summary>
    public SearchableField SelectedSearchField
    {
        get => _selectedSearchField;
        // Changing the field does not reset SelectedOperator, so callers must make sure the
        // operator stays one of the new field's CompatibleOperators.
        set => SetProperty(ref _selectedSearchField, value, nameof(SelectedSearchField));
    }
    #endregion Property(ies) - SelectedSearchField

    #region Property(ies) - SelectedOperator
    private SearchOperator _selectedOperator;

    /// <summary>
    /// Gets or sets selected operator
    /// </summary>
    public SearchOperator SelectedOperator
    {
        get => _selectedOperator;
        set => SetProperty(ref _selectedOperator, value, nameof(SelectedOperator));
    }
    #endregion Property(ies) - SelectedOperator

    #region Property(ies) - ConditionValue
    private string _conditionValue;

    /// <summary>
    /// Gets or sets value for the current selected condition
    /// </summary>
    public string ConditionValue
    {
        get => _conditionValue;
        set => SetProperty(ref _conditionValue, value, nameof(ConditionValue));
    }
    #endregion Property(ies) - ConditionValue

    #region Property(ies) - SearchResults

    private ObservableCollection<TEntity> _searchResults;

    /// <summary>
    /// Gets or sets the search results
    /// </summary>
    public ObservableCollection<TEntity> SearchResults
    {
        get => _searchResults;
        set
        {
            // Unregister from old collection
            if (_searchResults != null)
            {
                _searchResults.CollectionChanged -= SearchResultsCollectionChanged;
            }

            // The new value is stored first, so the subscription below attaches to the collection
            // that has just been assigned; null means the results area is blank.
            SetProperty(ref _searchResults, value, nameof(SearchResults));

            // Register to new collection
            if (_searchResults != null)
            {
                _searchResults.CollectionChanged += SearchResultsCollectionChanged;
            }
        }
    }

    /// <summary>
    /// Handles collection changed event of underlying search results
    /// </summary>
    private void SearchResultsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Changes to the items are passed on as a change of the whole property, so bindings that
        // read its count or contents refresh without the collection being replaced.
        NotifyPropertyChanged(nameof(SearchResults));
    }
    #endregion Property(ies) - SearchResults

    #region Property(ies) - SelectedResult

    private TEntity _selectedResult;

    /// <summary>
    /// Gets or sets the selected search result
    /// </summary>
    public TEntity SelectedResult
    {
        get => _selectedResult;
        // Both AcceptSelected and the presenter's SearchResult read this value, so a null here
        // disables accepting a result.
        set => SetProperty(ref _selectedResult, value, nameof(SelectedResult));
    }
    #endregion Property(ies) - SelectedResult

    #region Property(ies) - HasBackingCache

    private bool _hasBackingCache;

    /// <summary>
    /// Gets or sets a value that indicates whether the search service has a backing cache
    /// </summary>
    public bool HasBackingCache
    {
        get => _hasBackingCache;
        set => SetValueProperty(ref _hasBackingCache, value, nameof(HasBackingCache));
    }
    #endregion Property(ies) - HasBackingCache

    /// <summary>
    /// Gets or sets the command for executing search
    /// </summary>
    public IDelegateCommand ExecuteSearch { get; set; }

    /// <summary>
    /// Gets or sets the command for cancelling search
    /// </summary>
    public IDelegateCommand CancelSearch { get; set; }

    /// <summary>
    /// Gets or sets the command for accepting selected result
    /// </summary>
    public IDelegateCommand AcceptSelected { get; set; }

    /// <summary>
    /// Gets or sets the command for refreshing search cache
    /// </summary>
    public IDelegateCommand RefreshCache { get; set; }
}
