/*
 * Runs the shared flow of a modal search dialog over a financials client. A derived presenter
 * calls ConfigureViewModel, which creates the view model, builds result columns and wires the
 * Search, Reset, Select and Cancel commands, and then adds its own search fields. Search disposes
 * the previous results, asks the derived OnSearchAsync for a paged collection, loads the first
 * page, rebuilds the columns from what came back and writes a status line; Reset disposes the
 * results and rebuilds the fields. Select and Cancel set SelectedItem and then the view's
 * DialogResult. IsBusy, set during a search, disables all four commands.
 */
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Security;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

/// <summary>
/// TModel is the row type; its simple properties, and for rows implementing IAdditionalProperties
/// the dictionary keys, become result columns.
/// </summary>
public abstract class SearchPresenterBase<TModel> : PresenterWindowBaseDeprecated<SearchViewModel<TModel>>
{
    /// <summary>
    /// Passed to OnSearchAsync on every search.
    /// </summary>
    private const int PAGE_SIZE = 50;

    /// <summary>
    /// Set only when the caller supplied at least one field name; while null, columns come from
    /// TModel's properties and any additional properties.
    /// </summary>
    private IReadOnlyList<string> _displayFields;

    /// <summary>
    /// Changes only the wording of the status messages SearchAsync writes.
    /// </summary>
    private bool _hasFilter;

    public ILogger Logger { get; }

    public IFinancialsClient Client { get; }

    public TModel SelectedItem { get; private set; }

    protected abstract void AddSearchFields();

    protected abstract IApiCollection<TModel> OnSearchAsync(int page_size);

    public SearchPresenterBase(ILogger logger,
                               IFinancialsClient client)
    {
        // Both dependencies are required; a null fails construction at once rather than at the
        // first search or log call.
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        Client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Keeps public properties of TModel whose type passes IsPrimitiveObjectType; when TModel is an
    /// interface, GetProperties returns only the members declared on that interface, not those it
    /// inherits.
    /// </summary>
    protected virtual IReadOnlyList<string> GetAllDisplayFields()
    {
        return typeof(TModel)
            .GetProperties()
            .Where(property => IsPrimitiveObjectType(property.PropertyType))
            .Select(property => property.Name)
            .ToList();
    }

    protected void ConfigureViewModel(IEnumerable<string> display_fields, IEnumerable<TModel> initial_search_results, bool has_filter = false)
    {
        // A new view model on each call; everything after this depends on it, so a derived class
        // must call this before touching ViewModel.
        ViewModel = new SearchViewModel<TModel>();

        // A null or empty list leaves _displayFields unset, so columns fall back to reflection.
        if (display_fields?.Any() == true)
        {
            _displayFields = display_fields.ToArray();
        }

        // Columns are built from the initial results before they are shown, so their
        // additional-property columns exist from the start.
        GenerateSearchResultColumns(initial_search_results);

        if (initial_search_results != null)
        {
            ViewModel.SearchResults = new ObservableCollection<TModel>(initial_search_results);
        }

        // Each command is registered with the names of the view model properties its can-execute
        // check reads.
        ViewModel.Reset = Register(new AsyncDelegateCommand(ResetAsync, () => !ViewModel.IsBusy), nameof(SearchViewModel<object>.IsBusy));
        ViewModel.Search = Register(new AsyncDelegateCommand(SearchAsync, () => !ViewModel.IsBusy), nameof(SearchViewModel<object>.IsBusy));
        ViewModel.Select = Register(new DelegateCommand(Select, () => !ViewModel.IsBusy && ViewModel.selectedItem != null), nameof(SearchViewModel<object>.IsBusy), nameof(SearchViewModel<object>.selectedItem));
        ViewModel.Cancel = Register(new DelegateCommand(Cancel, () => !ViewModel.IsBusy), nameof(SearchViewModel<object>.IsBusy));

        AttachViewModelEvents();

        // Read only by SearchAsync when it composes the status message.
        _hasFilter = has_filter;
    }

    private void GenerateSearchResultColumns(IEnumerable<TModel> search_results)
    {
        // Cleared first because this runs again after every search.
        ViewModel.SearchResultColumns.Clear();

        if (_displayFields?.Any() == true)
        {
            //genertate columns for fields supplied
            foreach (string field in _displayFields)
            {
                ViewModel.SearchResultColumns.Add(new SearchResultColumnViewModel
                {
                    Name = GetSearchResultColumnDisplayName(field),
                    MemberName = field,
                });
            }
        }
        else
        {
            Logger.LogInformation("Getting all display fields");

            //genertate columns for all fields that match the 'TModel' type
            foreach (string field in GetAllDisplayFields())
            {
                ViewModel.SearchResultColumns.Add(new SearchResultColumnViewModel
                {
                    Name = GetSearchResultColumnDisplayName(field),
                    MemberName = field,
                });
            }

            // Dictionary columns are added only in this fallback branch; with explicit display
            // fields none are added.
            if (search_results is not null)
            {
                //generate columns for additional properties of the results
                foreach (string additional_property in GetAdditionalPropertyNames(search_results))
                {
                    // For example a key "Cost, Net" becomes the path AdditionalProperties[Cost^,
                    // Net], so the comma is not read as a second indexer argument.
                    var escaped_additional_property = EscapeXamlPathIndexerArgument(additional_property);

                    //NOTE: For whatever reason, the only way I could figure out how to make the xaml 'Binding' system
                    //know that you can index into the AdditionalProperties dictionary is by making the binding path
                    //AdditionalProperties[mem_name]. There could be a path to make this work using a converter, but
                    //that would be never ending.

                    ViewModel.SearchResultColumns.Add(new SearchResultColumnViewModel
                    {
                        Name = GetSearchResultColumnDisplayName(additional_property),
                        MemberName = $"AdditionalProperties[{escaped_additional_property}]",
                    });
                }
            }
        }
    }

    /// <summary>
    /// Worked example: "A&amp;B,C" is first escaped to "A&amp;amp;B,C" and then becomes
    /// "A&amp;amp;B^,C".
    /// </summary>
    private static string EscapeXamlPathIndexerArgument(string argument)
    {
        // NOTE: Important to escape commas so that the xaml path parser can parse the correct path

        // SecurityElement.Escape() will escape all characters that are invalid in xml content...
        //   &  (ampersand)
        //   <  (less than)
        //   >  (greater than)
        //   "  (quotation mark)
        //   '  (apostrophe or single quotation mark)

        // We only really care about escaping ',' though. Since the 'Escape' function does not
        // escape commas (,) we can then escape the commas send the output back. I'm sure there
        // is an exploit with character escaping but unsure on this yet.
        return SecurityElement.Escape(argument).Replace(",", "^,");
    }

    private IReadOnlyList<string> GetAdditionalPropertyNames(IEnumerable<TModel> search_results)
    {
        // Case-insensitive, so "Code" and "code" from different rows give one column; the first
        // spelling seen is kept.
        HashSet<string> additional_properties = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

        foreach (TModel search_result in search_results)
        {
            // Rows that do not implement IAdditionalProperties contribute no columns.
            if (search_result is not IAdditionalProperties additional_search_result)
            {
                continue;
            }

            if (additional_search_result.AdditionalProperties?.Any() == true)
            {
                foreach (string additional_property in additional_search_result.AdditionalProperties.Keys)
                {
                    additional_properties.Add(additional_property);
                }
            }
        }

        return additional_properties.ToArray();
    }

    /// <summary>
    /// Returns the name unchanged; an override changes only the column header, while MemberName
    /// still binds to the raw field name.
    /// </summary>
    protected virtual string GetSearchResultColumnDisplayName(string field_name)
    {
        return field_name;
    }

    private async Task SearchAsync()
    {
        // Set before the first await so every command is disabled for the whole search; the
        // finally block clears it even on failure.
        ViewModel.IsBusy = true;
        ViewModel.HasError = false;
        ViewModel.StatusMessage = null;

        // Old results are disposed and cleared before the new query, so the grid stays empty while
        // searching and after a failed search.
        await DisposeSearchResults();

        try
        {
            // Any exception thrown while building the query lands in the catch below and is shown
            // in the status line.
            IApiCollection<TModel> search_results = OnSearchAsync(PAGE_SIZE);

            // Errors from later page loads go to OnCollectionError, which only logs them and
            // leaves the status line alone.
            IncrementalLoadingCollection<TModel> collection = new IncrementalLoadingCollection<TModel>(search_results)
            {
                OnError = OnCollectionError
            };

            // Loads the first page, so the columns and TotalCount below reflect fetched data; this
            // load cannot be cancelled.
            await collection.InitialiseAsync(CancellationToken.None);

            // Regenerated from the loaded collection so that additional-property keys in the new
            // results get columns.
            GenerateSearchResultColumns(collection);

            ViewModel.SearchResults = collection;

            // For example, TotalCount 0 with _hasFilter true gives "No results found with
            // filtering applied."
            if (search_results.TotalCount > 0)
            {
                ViewModel.StatusMessage = _hasFilter
                    ? $"Found {search_results.TotalCount} result(s) with filtering applied."
                    : $"Found {search_results.TotalCount} result(s).";
            }
            else
            {
                ViewModel.StatusMessage = _hasFilter
                    ? "No results found with filtering applied."
                    : "No results found.";
            }
        }
        catch (Exception ex)
        {
            // The full exception text goes to the log, while the user sees only ex.Message.
            Logger.LogWarning(ex, ex.ToString());

            ViewModel.HasError = true;
            ViewModel.StatusMessage = ex.Message;
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    private void OnCollectionError(Exception ex)
    {
        Logger.LogWarning(ex, ex.ToString());
    }

    /// <summary>
    /// Does not set IsBusy. The derived AddSearchFields re-adds the fields at their default values
    /// and reassigns the derived class's field references.
    /// </summary>
    private async Task ResetAsync()
    {
        ViewModel.HasError = false;
        ViewModel.StatusMessage = null;

        await DisposeSearchResults();

        ViewModel.SearchFields.Clear();

        AddSearchFields();
    }

    private async Task DisposeSearchResults()
    {
        // Collections that are not IAsyncDisposable, such as the ObservableCollection built from
        // initial results, are simply dropped.
        if (ViewModel.SearchResults is IAsyncDisposable async_disposer)
        {
            await async_disposer.DisposeAsync();
        }

        ViewModel.SearchResults = null;
    }

    private void Select()
    {
        // Select can run only when selectedItem is non-null, so this stores an actual row.
        SelectedItem = (TModel)ViewModel.selectedItem;

        // SelectedItem is set before DialogResult, so callers reading it once the dialog returns
        // see the choice.
        View.DialogResult = true;
    }

    private void Cancel()
    {
        // Cleared so a cancelled dialog never reports an earlier selection.
        SelectedItem = default;

        View.DialogResult = false;
    }

    /// <summary>
    /// IsPrimitive covers bool, char and built-in numeric types such as int and double but not
    /// their nullable forms; only the nullables listed pass, so a bool? or Guid property gets no
    /// column.
    /// </summary>
    private protected static bool IsPrimitiveObjectType(Type object_type)
    {
        return object_type.IsPrimitive
            || object_type == typeof(DateTime)
            || object_type == typeof(decimal)
            || object_type == typeof(string)
            || object_type == typeof(int?)
            || object_type == typeof(long?)
            || object_type == typeof(decimal?)
            || object_type == typeof(double?)
            || object_type == typeof(DateTime?);
    }
}
