/*
 * Runs a search window for component chart records. The constructor stores the default options and
 * works out whether the filter expression is shown. It then seeds six editable Equals fields from
 * those defaults. OnSearchAsync reads the current values back through the stored field references
 * and adds the default FilterExpression. It maps the result to API criteria and asks the client
 * for a listing sized by page_size. The field references are the state shared by the two steps, so
 * AddSearchFields must have run before any search.
 */
using System.Collections.Generic;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

public class ComponentChartSearchPresenter : SearchPresenterBase<IComponentChartDetails>
{
    /// <summary>
    /// Caller-supplied defaults: they seed the initial field values and still supply
    /// FilterExpression and the filter option at search time.
    /// </summary>
    private readonly ComponentChartSearchOptions _defaultSearchParams;
    private readonly ComponentChartSearchMapper _componentChartSearchMapper = new ComponentChartSearchMapper();
    private SearchFieldViewModel _accountField;
    private SearchFieldViewModel _accountNameField;
    private SearchFieldViewModel _accountName2Field;
    private SearchFieldViewModel _chartNameField;
    private SearchFieldViewModel _dataEntryStatusCodeField;
    private SearchFieldViewModel _shortNameField;

    public ComponentChartSearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        ComponentChartSearchOptions default_search_params,
        IEnumerable<IComponentChartDetails>? initial_search_results)
        : base(logger, client)
    {
        _defaultSearchParams = default_search_params;

        // True only when FilterExpression has text and UseFilterExpressionInSearchWindow is set;
        // for example, an empty expression with the option true gives false. ConfigureViewModel
        // gets this flag before any search field exists.
        var usefilterExpressionInSearchWindow = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) &&
                                                _defaultSearchParams.UseFilterExpressionInSearchWindow;

        ConfigureViewModel(display_fields, initial_search_results, usefilterExpressionInSearchWindow);

        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        // Each field is kept in a private reference as it is added, so whatever the window writes
        // into its Value is what OnSearchAsync reads; the collection order follows the order of
        // these Add calls.
        this.ViewModel.SearchFields.Add
        (
            this._accountField = new SearchFieldViewModel
            {
                Name = "Account",
                Operator = "Equals",
                Value = _defaultSearchParams.Account
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._accountNameField = new SearchFieldViewModel
            {
                Name = "Account Name",
                Operator = "Equals",
                Value = _defaultSearchParams.AccountName
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._accountName2Field = new SearchFieldViewModel
            {
                Name = "Account Name 2",
                Operator = "Equals",
                Value = _defaultSearchParams.AccountName2
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._chartNameField = new SearchFieldViewModel
            {
                Name = "Chart Name",
                Operator = "Equals",
                Value = _defaultSearchParams.ChartName
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._dataEntryStatusCodeField = new SearchFieldViewModel
            {
                Name = "Data Entry Status Code",
                Operator = "Equals",
                Value = _defaultSearchParams.DataEntryStatusCode
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._shortNameField = new SearchFieldViewModel
            {
                Name = "Short Name",
                Operator = "Equals",
                Value = _defaultSearchParams.ShortName
            }
        );
    }

    protected override IApiCollection<IComponentChartDetails> OnSearchAsync(int page_size)
    {
        // Built as a new object rather than copied from the defaults, so only FilterExpression and
        // the six field values reach the mapper; any other property keeps the value a new
        // ComponentChartSearchOptions starts with.
        var combinedSearch = new ComponentChartSearchOptions
        {
            FilterExpression = _defaultSearchParams.FilterExpression,
            Account = this._accountField.Value,
            AccountName = this._accountNameField.Value,
            AccountName2 = this._accountName2Field.Value,
            ChartName = this._chartNameField.Value,
            DataEntryStatusCode = this._dataEntryStatusCodeField.Value,
            ShortName = this._shortNameField.Value
        };

        // The mapper gets the raw option, not the constructor's combined flag, so it still sees
        // true when FilterExpression is empty.
        var searchCriteria = _componentChartSearchMapper.Map(combinedSearch, _defaultSearchParams.UseFilterExpressionInSearchWindow);

        var requestOptions = new RequestOptions(page_size);

        return this.Client.SearchComponentChartListAsync(searchCriteria, requestOptions);
    }
}
