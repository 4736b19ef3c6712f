/*
 * Drives a modal search dialog over any data type. Search settings are turned into an OData query
 * with a row limit, an optional sort and an optional filter. The query goes to a caller-supplied
 * search function, and the results replace the grid items. Changes in the view model keep the
 * result count, the operator list and the OK button's enabled state in step. The dialog closes
 * with true only once an item is selected and OK is pressed.
 */
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;

internal class SimpleSearchPresenter<TDataModel, TViewModel> : PresenterWindowBaseDeprecated<TViewModel>
    where TDataModel : class
    where TViewModel : SimpleSearchViewModel<TDataModel>, new()
{
    /// <summary>
    /// force_refresh carries the view model's RefreshOnNextSearch flag, so the search function can
    /// tell when the user asked for fresh data.
    /// </summary>
    public delegate Task<IEnumerable<TDataModel>> SearchDelegate(ODataQuery odata_query, bool force_refresh);

    private readonly ILogger _logger;

    /// <summary>
    /// Gives subclasses a presenter with a logger that discards output and a fresh view model.
    /// </summary>
    protected SimpleSearchPresenter()
        : this(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, new TViewModel())
    {
    }

    public SimpleSearchPresenter(ILogger logger)
        : this(logger, new TViewModel())
    {
    }

    /// <summary>
    /// Commands are set before events are attached and the view is created, so the view binds to
    /// working commands. UpdateSearchOperators runs once here because a field may already be
    /// selected before any property change is seen.
    /// </summary>
    public SimpleSearchPresenter(ILogger logger, TViewModel view_model)
    {
        _logger = logger;

        ViewModel = view_model;

        ViewModel.SearchCommand = new AsyncDelegateCommand(SearchCommandDelegate);
        ViewModel.CancelCommand = new DelegateCommand(CancelCommandDelegate);
        ViewModel.OkCommand = new DelegateCommand(OkCommandDelegate, OkPermittedDelegate);
        ViewModel.RefreshCommand = new DelegateCommand(RefreshCommandDelegate);

        AttachViewModelEvents();

        UpdateSearchOperators(ViewModel.SelectedSearchField);

        var view = new SimpleSearchView();

        AttachView(view);
    }

    /// <summary>
    /// Must be set before a search runs; a null here makes the invocation throw, which the search
    /// catch reports.
    /// </summary>
    public SearchDelegate? SearchFunction { get; set; }

    protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(SimpleSearchViewModel<TDataModel>.Items):

                // Runs only when the Items collection is replaced, not when it is changed in
                // place; a null collection gives a null count.
                ViewModel.ItemsCount = ViewModel.Items?.Count;

                break;

            case nameof(SimpleSearchViewModel<TDataModel>.SelectedSearchField):

                UpdateSearchOperators(ViewModel.SelectedSearchField);

                break;

            case nameof(SimpleSearchViewModel<TDataModel>.SelectedItem):
            {
                ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the operator list from the field's data type and selects its first entry. A string
    /// field gets Contains, StartsWith and EndsWith with Contains selected; an integer field gets
    /// Equals only. A null field or another data type leaves no operators and no selection.
    /// </summary>
    private void UpdateSearchOperators(SearchField? search_field)
    {
        ViewModel.SearchOperators = search_field?.DataType switch
        {
            FieldDataTypes.String => new List<SearchOperator>
            {
                new SearchOperator("Contains", "Contains", SearchOperatorTypes.Contains),
                new SearchOperator("StartsWith", "Starts With", SearchOperatorTypes.StartsWith),
                new SearchOperator("EndsWith", "Ends With", SearchOperatorTypes.EndsWith)
            },

            FieldDataTypes.Integer => new List<SearchOperator>
            {
                new SearchOperator("Equals", "Equals", SearchOperatorTypes.Equals)
            },

            _ => null
        };

        ViewModel.SelectedSearchOperator = ViewModel.SearchOperators?.FirstOrDefault();
    }

    /// <summary>
    /// Builds and runs the query, then swaps in the results. IsBusy is true for the whole call and
    /// is cleared in finally whatever the outcome.
    /// </summary>
    public async Task SearchCommandDelegate()
    {
        ViewModel.IsBusy = true;

        try
        {
            // The row limit is MaxResults, 200 unless changed.
            var query_parameters = new ODataQuery
            {
                Top = ViewModel.MaxResults
            };

            // add the sort to the odata query
            if (ViewModel.SortingDisplayMember?.SortOrder.HasValue is true)
            {
                // Dotted names become OData navigation paths, e.g. "Creditor.Name" becomes
                // "Creditor/Name".
                var sorting_fieldname = ViewModel.SortingDisplayMember.Name.Replace(".", "/");

                var sb = new OrderbyExpressionWriter();

                sb.WritePropertyAndOrder(sorting_fieldname, ViewModel.SortingDisplayMember.SortOrder.Value);

                query_parameters.OrderBy = sb.Text;
            }

            // add the search fields to the odata query
            if (!string.IsNullOrEmpty(ViewModel.SearchTerm))
            {
                // A filter is written only when both a search term and a named search field are
                // present; otherwise the query has no filter and returns up to the row limit.
                if (!string.IsNullOrEmpty(ViewModel.SelectedSearchField?.Name))
                {
                    var search_fieldname = ViewModel.SelectedSearchField!.Name.Replace(".", "/");

                    var sb = new FilterExpressionWriter();

                    switch (ViewModel.SelectedSearchField.DataType)
                    {
                        case FieldDataTypes.String:

                            // Rows where the field is null are excluded first, and the text match
                            // is joined to that with And.
                            sb.WritePropertyComparison(
                                search_fieldname, LogicalOperators.NotEqual, null);

                            sb.WriteLogicalOperator(
                                LogicalOperators.And);

                            switch (ViewModel.SelectedSearchOperator!.Type)
                            {
                                case SearchOperatorTypes.StartsWith:
                                // Any operator not listed, including Equals, falls back to
                                // starts-with.
                                default:

                                    sb.WriteStartsWith(search_fieldname, ViewModel.SearchTerm);

                                    break;

                                case SearchOperatorTypes.EndsWith:

                                    sb.WriteEndsWith(search_fieldname, ViewModel.SearchTerm);

                                    break;

                                case SearchOperatorTypes.Contains:

                                    sb.WriteContains(search_fieldname, ViewModel.SearchTerm);

                                    break;
                            }

                            break;

                        case FieldDataTypes.Integer:

                            switch (ViewModel.SelectedSearchOperator!.Type)
                            {
                                case SearchOperatorTypes.Equals:
                                default:

                                    // Int32.Parse throws on a term such as "12a" or one beyond the
                                    // int range; the catch below reports it as a failed search.
                                    sb.WritePropertyComparison(
                                        search_fieldname, LogicalOperators.Equal, Int32.Parse(ViewModel.SearchTerm));

                                    break;
                            }

                            break;
                    }

                    query_parameters.Filter = sb.Text;
                }
            }

            // execute search
            var results = await SearchFunction!.Invoke(query_parameters, ViewModel.RefreshOnNextSearch);

            // A null result is treated as no matches, so Items always gets a collection and the
            // count shows zero rather than nothing.
            ViewModel.Items = new ObservableCollection<TDataModel>((results ?? Array.Empty<TDataModel>()).ToList());
            // The refresh request is cleared only after a successful search, so a failed search
            // keeps it for the next try.
            ViewModel.RefreshOnNextSearch = false;
        }
        catch (Exception exc)
        {
            _logger.LogWarning(exc, exc.ToString());

            MessageBox.Show("Search Failed - " + exc.Message, "Search Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            ((DelegateCommand)ViewModel.OkCommand).RaiseCanExecuteChanged();
            ViewModel.IsBusy = false;
        }
    }

    public void RefreshCommandDelegate()
    {
        // Only marks the next search to request fresh data; no search is started here.
        ViewModel.RefreshOnNextSearch = true;
    }

    public void OkCommandDelegate()
    {
        View.DialogResult = true;
    }

    /// <summary>
    /// OK stays disabled until a result row is selected.
    /// </summary>
    public bool OkPermittedDelegate()
    {
        return ViewModel.SelectedItem != null;
    }

    public void CancelCommandDelegate()
    {
        View.DialogResult = false;
    }
}
