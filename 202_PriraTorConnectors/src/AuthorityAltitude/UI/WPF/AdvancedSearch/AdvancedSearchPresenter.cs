/*
 * Drives a modal search dialog: the user fills typed search fields, the presenter turns the
 * non-empty ones into an OData query, runs it through the search handler and shows the JSON
 * results in a grid. Each result row carries its source JObject in a hidden "$$item" column, so
 * the chosen row can be handed back through SelectedItem after the dialog closes with Ok. Ok is
 * enabled only while a row is selected. Its can-execute state is refreshed on selection changes
 * and after every search. Cancel and Ok both close the view by setting its DialogResult.
 */
using System.Data;
using System.Threading;
using System.Windows;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json.Linq;

using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using PriraTor.Connectors.AuthorityAltitude.Utils;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal class AdvancedSearchPresenter
    : PresenterWindowBaseDeprecated<AdvancedSearchViewModel>
{
    private readonly ILogger _logger;
    private readonly IAdvancedSearchHandler _searchHandler;
    /// <summary>
    /// Copied to an array once, so every table built by CreateAndFillDataTable has the same column
    /// layout.
    /// </summary>
    private readonly IReadOnlyList<DisplayFieldConfiguration> _displayFields;

    public AdvancedSearchPresenter(ILogger logger, FormSearchConfiguration? configuration, IAdvancedSearchHandler? search_handler)
    {
        _logger = logger;
        _searchHandler = search_handler;

        // The null-forgiving operator means a null configuration fails here with
        // NullReferenceException, before any view is created.
        _displayFields = configuration!.DisplayFields
            .ToArray();

        // Items starts as an empty table that already has the display columns, so the grid shows
        // its headers before the first search, while ItemsCount stays null.
        ViewModel = new AdvancedSearchViewModel()
        {
            WindowTitle = configuration.Title,
            SearchFields = configuration.SearchFields
                .Select(x => new SearchFieldViewModel(x))
                .ToArray(),
            Items = CreateAndFillDataTable(Array.Empty<JObject>()).DefaultView,

            SearchCommand = new AsyncDelegateCommand(SearchCommandDelegate),
            CancelCommand = new DelegateCommand(CancelCommandDelegate),
            OkCommand = new DelegateCommand(OkCommandDelegate, OkPermittedDelegate),
        };
        AttachViewModelEvents();

        var view = new AdvancedSearchView();
        AttachView(view);
    }

    protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Re-evaluates OkPermittedDelegate so Ok turns on or off as soon as a row is selected or
        // cleared.
        if (e.PropertyName == nameof(AdvancedSearchViewModel.SelectedItem))
        {
            ((DelegateCommand)ViewModel.OkCommand!).RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Returns the JObject stored in the hidden column of the selected row, or null when nothing is
    /// selected.
    /// </summary>
    public JObject? SelectedItem => ViewModel.SelectedItem?.Row["$$item"] as JObject;

    /// <summary>
    /// Any exception from building the query or running the search is logged and shown in a message
    /// box rather than propagated; the finally block clears IsBusy and refreshes Ok in every case,
    /// including the early return for a bad integer.
    /// </summary>
    public async Task SearchCommandDelegate()
    {
        try
        {
            ViewModel.IsBusy = true;

            // Build OData query
            var query = new ODataQuery
            {
                Top = ViewModel.MaxResults,
            };

            // Sorting
            var sorting_display_member = ViewModel.SortingDisplayMember;
            // A null SortOrder means the chosen column is unsorted, so no OrderBy is written.
            if (sorting_display_member?.SortOrder != null)
            {
                // Dots in the member path become slashes for OData, e.g. "FullName.Name" becomes
                // "FullName/Name".
                var field_name = sorting_display_member.Name.Replace(".", "/");

                var order_by = new OrderbyExpressionWriter();
                order_by.WritePropertyAndOrder(field_name, sorting_display_member.SortOrder.Value);
                query.OrderBy = order_by.Text;
            }

            // Filters
            var filter = new FilterExpressionWriter();
            foreach (var search_field in ViewModel.SearchFields)
            {
                // Blank fields are skipped, so a search with every field empty sends no Filter and
                // only the Top limit.
                if (!string.IsNullOrEmpty(search_field.Value))
                {
                    // The And operator is written only between terms, never before the first one.
                    if (!filter.IsEmpty)
                    {
                        filter.WriteLogicalOperator(LogicalOperators.And);
                    }

                    var field_path = search_field.Field.Replace(".", "/");
                    switch (search_field.DataType)
                    {
                        case FieldDataTypes.String:
                            // Asterisks at the ends choose the match: "*smith*" becomes contains
                            // "smith", "*smith" ends-with, "smith*" starts-with, and anything
                            // else, including "a*b", is exact equality. A lone "*" matches both
                            // tests and becomes contains with an empty string.
                            if (search_field.Value.StartsWith('*') && search_field.Value.EndsWith('*'))
                            {
                                filter.WriteContains(field_path, search_field.Value.Trim('*'));
                            }
                            else if (search_field.Value.StartsWith('*'))
                            {
                                filter.WriteEndsWith(field_path, search_field.Value.TrimStart('*'));
                            }
                            else if (search_field.Value.EndsWith('*'))
                            {
                                filter.WriteStartsWith(field_path, search_field.Value.TrimEnd('*'));
                            }
                            else
                            {
                                filter.WritePropertyComparison(field_path, LogicalOperators.Equal, search_field.Value);
                            }
                            break;
                        case FieldDataTypes.Integer:
                            // A non-numeric value aborts the whole search before the query runs,
                            // leaving the previous results in the grid.
                            if (!int.TryParse(search_field.Value, out var value_int))
                            {
                                MessageBox.Show(search_field.DisplayName + " is invalid for a numeric field", "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            filter.WritePropertyComparison(field_path, LogicalOperators.Equal, value_int);
                            break;
                        default:
                            // Caught by the handler below and reported as a failed search.
                            throw new NotSupportedException(search_field.DisplayName + " field has unsupported data type");
                    }
                }
            }
            if (!filter.IsEmpty)
            {
                query.Filter = filter.Text;
            }

            // The search cannot be cancelled once started; a null result is treated as no matches.
            var results = await _searchHandler.ExecuteAsync(query, CancellationToken.None);
            var items = results ?? Array.Empty<JObject>();

            // A new table replaces the previous results instead of adding to them.
            var items_table = CreateAndFillDataTable(items);
            ViewModel.Items = items_table.DefaultView;
            ViewModel.ItemsCount = items_table.Rows.Count;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            MessageBox.Show("Search Failed - " + ex.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            ((DelegateCommand)ViewModel.OkCommand!).RaiseCanExecuteChanged();
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Builds the hidden "$$item" column plus one column per display field, named by its
    /// DisplayName, then one row per item, with each column filled from the item's JSON path. Two
    /// display fields sharing a DisplayName make Columns.Add throw.
    /// </summary>
    private DataTable CreateAndFillDataTable(IEnumerable<JObject> items)
    {
        var result = new DataTable();
        result.Columns.Add("$$item", typeof(JObject));
        foreach (var item in _displayFields)
        {
            result.Columns.Add(item.DisplayName);
        }
        foreach (var item in items)
        {
            var row = result.Rows.Add();
            row["$$item"] = item;

            foreach (var field in _displayFields)
            {
                var value = JsonObjectQuery.GetValueByPath(item, field.JsonPath);
                row[field.DisplayName] = value;
            }
        }
        return result;
    }

    public void OkCommandDelegate()
    {
        // Setting DialogResult on a window shown as a dialog closes it; the caller then reads
        // SelectedItem.
        View.DialogResult = true;
    }

    public bool OkPermittedDelegate()
    {
        return ViewModel.SelectedItem != null;
    }

    public void CancelCommandDelegate()
    {
        View.DialogResult = false;
    }
}
