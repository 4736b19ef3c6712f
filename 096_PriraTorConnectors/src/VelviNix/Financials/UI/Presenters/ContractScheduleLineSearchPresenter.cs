/*
 * Backs a contract schedule line search window with seven Equals fields, all seeded from the
 * default options. The constructor works out the filter-expression flag, configures the view model
 * and adds the fields, keeping a reference to each one. OnSearchAsync overlays the fields' current
 * values on a copy of the defaults, maps that copy to API criteria and returns the client's
 * listing for the given page size. The stored field references are the only link between the
 * window's input and the search.
 */
using System.Collections.Generic;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

internal sealed class ContractScheduleLineSearchPresenter : SearchPresenterBase<IContractScheduleLineDetails>
{
    /// <summary>
    /// Defaults that seed each field and supply every property the fields do not cover, such as
    /// FilterExpression.
    /// </summary>
    private readonly ContractScheduleLineSearchOptions _defaultSearchParams;
    private readonly ContractScheduleLineSearchMapper _searchMapper = new ContractScheduleLineSearchMapper();
    private SearchFieldViewModel _contractNumberField;
    private SearchFieldViewModel _contractScheduleNumberField;
    private SearchFieldViewModel _contractScheduleLineNumberField;
    private SearchFieldViewModel _descriptionField;
    private SearchFieldViewModel _referenceField;
    private SearchFieldViewModel _statusField;
    private SearchFieldViewModel _invoiceAmountInclusiveField;

    public ContractScheduleLineSearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        ContractScheduleLineSearchOptions default_search_params,
        IEnumerable<IContractScheduleLineDetails>? initial_search_results
    )
        : base(logger, client)
    {
        _defaultSearchParams = default_search_params;

        // Combines two conditions: with FilterExpression "x" and the option true the flag is true;
        // with "" or null it is false even if the option is true.
        var usefilterExpressionInSearchWindow = !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) &&
                                                _defaultSearchParams.UseFilterExpressionInSearchWindow;

        ConfigureViewModel(display_fields, initial_search_results, usefilterExpressionInSearchWindow);

        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        // Seven fields are added in a fixed order that sets their order in SearchFields. Invoice
        // Amount Inclusive is also a plain string compared with Equals, like the text fields.
        this.ViewModel.SearchFields.Add
        (
            this._contractNumberField = new SearchFieldViewModel
            {
                Name = "Contract Number",
                Operator = "Equals",
                Value = _defaultSearchParams.ContractNumber
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._contractScheduleNumberField = new SearchFieldViewModel
            {
                Name = "Contract Schedule Number",
                Operator = "Equals",
                Value = _defaultSearchParams.ContractScheduleNumber
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._contractScheduleLineNumberField = new SearchFieldViewModel
            {
                Name = "Contract Schedule Line Number",
                Operator = "Equals",
                Value = _defaultSearchParams.ContractScheduleLineNumber
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._descriptionField = new SearchFieldViewModel
            {
                Name = "Description",
                Operator = "Equals",
                Value = _defaultSearchParams.Description
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._referenceField = new SearchFieldViewModel
            {
                Name = "Reference",
                Operator = "Equals",
                Value = _defaultSearchParams.Reference
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._statusField = new SearchFieldViewModel
            {
                Name = "Status",
                Operator = "Equals",
                Value = _defaultSearchParams.Status
            }
        );

        this.ViewModel.SearchFields.Add
        (
            this._invoiceAmountInclusiveField = new SearchFieldViewModel
            {
                Name = "Invoice Amount Inclusive",
                Operator = "Equals",
                Value = _defaultSearchParams.InvoiceAmountInclusive
            }
        );
    }

    protected override IApiCollection<IContractScheduleLineDetails> OnSearchAsync(int page_size)
    {
        // The with expression copies the defaults and replaces the seven properties the window
        // edits; the stored defaults themselves never change, so each search starts from the same
        // base.
        var combinedSearch = _defaultSearchParams with
        {
            ContractNumber = this._contractNumberField.Value,
            ContractScheduleNumber = this._contractScheduleNumberField.Value,
            ContractScheduleLineNumber = this._contractScheduleLineNumberField.Value,
            Description = this._descriptionField.Value,
            Reference = this._referenceField.Value,
            Status = this._statusField.Value,
            InvoiceAmountInclusive = this._invoiceAmountInclusiveField.Value,
        };

        // Map receives the raw UseFilterExpressionInSearchWindow, not the combined flag.
        var searchCriteria = _searchMapper.Map(combinedSearch, _defaultSearchParams.UseFilterExpressionInSearchWindow);

        // page_size goes straight into RequestOptions; the client's collection is returned without
        // being awaited or enumerated here.
        var requestOptions = new RequestOptions(page_size);

        return this.Client.SearchContractScheduleLineListAsync(searchCriteria, requestOptions);
    }
}
