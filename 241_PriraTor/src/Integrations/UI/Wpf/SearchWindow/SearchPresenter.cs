/*
 * Drives a modal search dialog. On initialisation it checks the search service's fields and builds
 * the view model, whose commands are enabled or disabled by busy and selection state. It then
 * applies the default field, operator and column, and shows any initial results. ExecuteSearch and
 * RefreshCache each set IsBusy around an async call, replace the shared cancellation source first
 * and report failures in a message box. CancelSearch cancels the current source and closes the
 * dialog with a false result, AcceptSelected closes it with true, and SearchResult exposes the
 * chosen entity.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Provides presentation logic for Backing Search Window
/// </summary>
/// <param name="search_service">Attached search service component</param>
/// <param name="options">Options to be applied to the search window</param>
/// <param name="logger">Logger implementation to capture logs</param>
/// <param name="window_positioner">The window positioner instance</param>
/// <param name="initial_search_results">Optional search results to apply initially</param>
/// <typeparam name="TEntity">Entity returned by the search</typeparam>
public class SearchPresenter<TEntity>(
    ISearchService<TEntity> search_service,
    SearchWindowOptions options,
    ILogger logger,
    IWindowPositioner window_positioner,
    System.Collections.Generic.IReadOnlyList<TEntity> initial_search_results = null)
    : PresenterWindow<SearchViewModel<TEntity>, SearchView>(window_positioner) where TEntity : class
{
    private readonly ISearchService<TEntity> _searchService = search_service;

    private readonly SearchWindowOptions _options = options;

    private readonly ILogger _logger = logger;

    private readonly System.Collections.Generic.IReadOnlyList<TEntity> _initialSearchResults = initial_search_results;

    /// <summary>
    /// Shared by ExecuteSearch and RefreshCache. Each disposes the previous source and creates a
    /// new one, so CancelSearch only reaches the most recent operation. It is null until the first
    /// search or refresh, which is why it is always accessed with null-conditional calls.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    /// <inheritdoc cref="PresenterWindow{TViewModel,TView}.OnInitialise"/>
    protected override void OnInitialise()
    {
        // Validate search service before anything else
        if (_searchService.SearchableFields.Count == 0)
        {
            // The default-field fallback below indexes SearchableFields[0], so an empty list must
            // be rejected here with a clear message rather than an index error.
            throw new ArgumentException(
                message: "No searchable fields have been provided by the search service",
                paramName: nameof(_searchService.SearchableFields));
        }

        // The operator fallback below indexes the selected field's first compatible operator, so
        // every field must offer at least one.
        if (_searchService.SearchableFields.Any(f => f.CompatibleOperators.Count == 0))
        {
            throw new ArgumentException(
                message: "One or more searchable fields have no compatible operators defined",
                paramName: nameof(_searchService.SearchableFields));
        }

        // The can-execute lambdas read ViewModel only when evaluated, so they work once it is
        // assigned below. HasBackingCache comes from whether the service implements the caching
        // interface, and it gates RefreshCache.
        var viewModel = new SearchViewModel<TEntity>
        {
            WindowTitle = _options.WindowTitle,
            HasBackingCache = _searchService is ICachingSearchService<TEntity>,
            HasFilterApplied = _searchService.HasFilterApplied,
            SearchableFields = _searchService.SearchableFields,
            SortableColumns = new System.Collections.ObjectModel.ObservableCollection<Controls.SortableDataGridColumnViewModel>(
                _options.DisplayColumns.Select(c => new Controls.SortableDataGridColumnViewModel(c.Name, c.DisplayName))),
            ExecuteSearch = Register(
                commandProcessor: new AsyncDelegateCommand(ExecuteSearch, () => !ViewModel.IsBusy && ViewModel.SelectedSearchField != null && ViewModel.SelectedOperator != null),
                propertiesToNotifyChangeFor: [nameof(SearchViewModel<TEntity>.IsBusy), nameof(SearchViewModel<TEntity>.SelectedSearchField), nameof(SearchViewModel<TEntity>.SelectedOperator)]),
            AcceptSelected = Register(
                commandProcessor: new DelegateCommand(() => View.DialogResult = true, () => !ViewModel.IsBusy && ViewModel.SelectedResult != null),
                propertiesToNotifyChangeFor: [nameof(SearchViewModel<TEntity>.IsBusy), nameof(SearchViewModel<TEntity>.SelectedResult)]),
            CancelSearch = Register(
                commandProcessor: new DelegateCommand(CancelSearch)),
            RefreshCache = Register(
                commandProcessor: new AsyncDelegateCommand(RefreshCache, () => !ViewModel.IsBusy && ViewModel.HasBackingCache),
                propertiesToNotifyChangeFor: [nameof(SearchViewModel<TEntity>.IsBusy), nameof(SearchViewModel<TEntity>.HasBackingCache)])
        };

        ViewModel = viewModel;

        // Initialise the view model after it's assigned
        ViewModel.SelectedSearchField = ViewModel.SearchableFields.FirstOrDefault(f => f.Id == _options.DefaultSearchFieldId) ?? ViewModel.SearchableFields[0];
        // The default operator id is looked up only in the chosen field's operators. If the
        // default field id matched nothing and the first field was picked instead, an operator id
        // belonging to another field falls back to that first field's first operator.
        ViewModel.SelectedOperator = ViewModel.SelectedSearchField.CompatibleOperators.FirstOrDefault(o => o.Id == _options.DefaultSearchOperatorId) ?? ViewModel.SelectedSearchField.CompatibleOperators[0];
        // This is null when DisplayColumns is empty.
        ViewModel.SortedColumn = ViewModel.SortableColumns.FirstOrDefault();

        // Display initial search results if applicable
        if (_initialSearchResults != null)
        {
            _logger.LogDebug("Applying initial search results. Count={Count}", _initialSearchResults.Count);
            // The list is copied into a new observable collection, and the view model's setter
            // subscribes to that collection's change events.
            ViewModel.SearchResults = new System.Collections.ObjectModel.ObservableCollection<TEntity>(_initialSearchResults);
        }
    }
    
    /// <inheritdoc cref="PresenterWindow{TViewModel,TView}.OnAttachViewEvents"/>
    protected override void OnAttachViewEvents() {}

    /// <inheritdoc cref="PresenterWindow{TViewModel,TView}.OnAttachViewModelEvents"/>
    protected override void OnAttachViewModelEvents() {}

    /// <summary>
    /// Executes search on specified search service
    /// </summary>
    private async Task ExecuteSearch()
    {
        try
        {
            // While IsBusy is true, ExecuteSearch, AcceptSelected and RefreshCache all fail their
            // can-execute checks, so overlapping operations cannot be started from the view.
            ViewModel.IsBusy = true;
            ViewModel.SearchResults = null;

            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            // Only one condition is sent, built from the current selection. ConditionValue stays
            // null if the user never entered a value.
            var conditions = new FieldSearchCondition[]
            {
                new()
                {
                    Field = ViewModel.SelectedSearchField, Operator = ViewModel.SelectedOperator, Value = ViewModel.ConditionValue
                }
            };

            var result = await _searchService.Search(conditions, _cancellationTokenSource.Token);

            ViewModel.SearchResults = new(result);
        }
        catch (OperationCanceledException)
        {
            // A cancelled search is only logged, and SearchResults keeps the null set before the
            // call.
            _logger.LogWarning("Search operation was cancelled");
        }
        catch (Exception exc)
        {
            _logger.LogWarning(exc, exc.ToString());

            System.Windows.MessageBox.Show(
                $"Search Failed - {exc.Message}",
                "Search Failed",
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
        }
        finally
        {
            // This runs on success, cancellation and failure alike, so the commands become
            // available again.
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Cancels the search operation
    /// </summary>
    public void CancelSearch()
    {
        // The dialog closes with a false result whether or not an operation was running.
        _cancellationTokenSource?.Cancel();
        View.DialogResult = false;
    }

    /// <summary>
    /// Refreshes the cache of a caching search service (if available)
    /// </summary>
    public async Task RefreshCache()
    {
        // By design, this command won't be available if the search service is not a caching one
        try
        {
            ViewModel.IsBusy = true;

            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            // OperationCanceledException is not caught separately here, so a cancelled refresh is
            // logged and shown in a message box like any other failure.
            await (_searchService as ICachingSearchService<TEntity>).RefreshCache(_cancellationTokenSource.Token);
        }
        catch (Exception exc)
        {
            _logger.LogWarning(exc, exc.ToString());
            
            System.Windows.MessageBox.Show(
                $"Refreshing Cache Failed - {exc.Message}",
                "Cache Refresh Failed",
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Gets a reference to the selected search result
    /// </summary>
    public TEntity SearchResult => ViewModel.SelectedResult;
}
