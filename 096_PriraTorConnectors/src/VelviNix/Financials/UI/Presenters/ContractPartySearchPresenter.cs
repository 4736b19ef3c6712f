/*
 * Backs a contract party search window with a single Contract Number field whose starting value
 * comes from the default options. The constructor decides whether the filter expression is shown,
 * configures the view model and adds the field. Each search copies the defaults with the field's
 * current value, maps them and requests a listing sized by page_size.
 */
using System.Collections.Generic;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

internal sealed class ContractPartySearchPresenter : SearchPresenterBase<IContractPartyDetails>
{
    private readonly ContractPartySearchOptions _defaultSearchParams;
    private readonly ContractPartySearchMapper _searchMapper = new ContractPartySearchMapper();
    private SearchFieldViewModel _contractNumberField;

    public ContractPartySearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        ContractPartySearchOptions default_search_params,
        IEnumerable<IContractPartyDetails>? initial_search_results)
        : base(logger, client)
    {
        _defaultSearchParams = default_search_params;

        // An empty or missing FilterExpression makes this false whatever
        // UseFilterExpressionInSearchWindow says.
        var usefilterExpressionInSearchWindow = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) &&
                                                _defaultSearchParams.UseFilterExpressionInSearchWindow;

        ConfigureViewModel(display_fields, initial_search_results, usefilterExpressionInSearchWindow);

        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        this.ViewModel.SearchFields.Add(
            this._contractNumberField = new SearchFieldViewModel
            {
                Name = "Contract Number",
                Operator = "Equals",
                Value = _defaultSearchParams.ContractNumber
            }
        );
    }

    protected override IApiCollection<IContractPartyDetails> OnSearchAsync(int page_size)
    {
        // Record copy: all default properties carry over and only ContractNumber takes the value
        // currently in the window.
        var combinedSearch = _defaultSearchParams with
        {
            ContractNumber = this._contractNumberField.Value
        };

        // The flag passed here is the option itself, which can be true even when the constructor's
        // flag was false.
        var searchCriteria = _searchMapper.Map(combinedSearch, _defaultSearchParams.UseFilterExpressionInSearchWindow);

        var requestOptions = new RequestOptions(page_size);

        return this.Client.SearchContractPartyListAsync(searchCriteria, requestOptions);
    }
}
