/*
 * Builds the purchase order dissection search window and runs its searches. The constructor works
 * out whether the defaults' filter expression applies in the window, passes that flag to
 * ConfigureViewModel, and then adds four "Equals" fields filled from the defaults. On each search
 * the defaults are copied with only the four typed values replaced. The copy is mapped together
 * with the defaults' filter flag and sent to the client with the page size. The field references
 * are set in AddSearchFields, so that method has to run before any search.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service.Parameters;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

internal sealed class PurchaseOrderDissectionSearchPresenter : SearchPresenterBase<IPurchaseOrderDissectionDetails>
{
    private readonly PurchaseOrderDissectionSearchOptions _defaultSearchParams;
    private readonly PurchaseOrderDissectionSearchMapper _searchMapper = new();

    private SearchFieldViewModel _purchaseSystemField;
    private SearchFieldViewModel _orderNumberField;
    private SearchFieldViewModel _accountNumberField;
    private SearchFieldViewModel _ledgerCodeField;

    public PurchaseOrderDissectionSearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        PurchaseOrderDissectionSearchOptions default_search_params,
        IEnumerable<IPurchaseOrderDissectionDetails> initial_search_results)
        : base(logger, client)
    {
        _defaultSearchParams = default_search_params;

        // True only when a filter expression is set and the defaults also ask to use it in the
        // window. For example, an empty FilterExpression with the flag on gives false.
        var use_filter_expression =
            !string.IsNullOrEmpty(_defaultSearchParams?.FilterExpression) &&
                _defaultSearchParams.UseFilterExpressionInSearchWindow;

        ConfigureViewModel(display_fields, initial_search_results, use_filter_expression);

        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        ViewModel.SearchFields.Add(_purchaseSystemField = new SearchFieldViewModel { Name = "Purchase System", Operator = "Equals", Value = _defaultSearchParams.PurchaseSystem });
        ViewModel.SearchFields.Add(_orderNumberField = new SearchFieldViewModel { Name = "Order Number", Operator = "Equals", Value = _defaultSearchParams.OrderNumber });
        ViewModel.SearchFields.Add(_accountNumberField = new SearchFieldViewModel { Name = "Account Number", Operator = "Equals", Value = _defaultSearchParams.AccountNumber });
        ViewModel.SearchFields.Add(_ledgerCodeField = new SearchFieldViewModel { Name = "Ledger Code", Operator = "Equals", Value = _defaultSearchParams.LedgerCode });
    }

    protected override IApiCollection<IPurchaseOrderDissectionDetails> OnSearchAsync(int page_size)
    {
        // The with expression copies the defaults and replaces only these four values, so settings
        // such as FilterExpression keep their default values in every search.
        var search_params = _defaultSearchParams with
        {
            PurchaseSystem = _purchaseSystemField.Value,
            OrderNumber = _orderNumberField.Value,
            AccountNumber = _accountNumberField.Value,
            LedgerCode = _ledgerCodeField.Value,
        };

        // The mapper receives the defaults' own UseFilterExpressionInSearchWindow, not the
        // use_filter_expression value computed in the constructor.
        var search_element = _searchMapper.Map(search_params, _defaultSearchParams.UseFilterExpressionInSearchWindow);

        var options = new RequestOptions(page_size);

        return Client.SearchPurchaseOrderDissectionListAsync(search_element, options);
    }
}
