/*
 * Builds the goods receipt CI search window and runs its searches. The constructor configures the
 * view model, then adds four "Equals" fields filled from the default options. On each search
 * OnSearchAsync reads the current field text into a new options object, maps it to a search
 * element, and sends it to the client with the requested page size. The field references are set
 * only in AddSearchFields, so that method has to run before any search.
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

public class GoodsReceiptSearchCIPresenter : SearchPresenterBase<IGoodsReceiptDetailsCI>
{
    private readonly GoodsReceiptCISearchOptions _defaultSearchParams;
    private readonly GoodsReceiptCISearchMapper _searchMapper = new();

    /// <summary>
    /// Each reference is assigned as its field is added to the view model, so OnSearchAsync can
    /// read back what the user typed.
    /// </summary>
    private SearchFieldViewModel _purchaseOrderNumberField;
    private SearchFieldViewModel _locationCode;
    private SearchFieldViewModel _totalReceiptAmount;
    private SearchFieldViewModel _backOrderNumber;

    public GoodsReceiptSearchCIPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        GoodsReceiptCISearchOptions default_search_params,
        IEnumerable<IGoodsReceiptDetailsCI> initial_search_results)
        : base(logger, client)
    {
        // default_search_params must not be null, because AddSearchFields reads its properties
        // directly.
        _defaultSearchParams = default_search_params;
        ConfigureViewModel(display_fields, initial_search_results, false);
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        ViewModel.SearchFields.Add(_purchaseOrderNumberField = new SearchFieldViewModel { Name = "PO Number", Operator = "Equals", Value = _defaultSearchParams.PurchaseOrderNumber });
        ViewModel.SearchFields.Add(_locationCode = new SearchFieldViewModel { Name = "Location Code", Operator = "Equals", Value = _defaultSearchParams.LocationCode });
        // The amount is shown and sent back exactly as typed, with no numeric check, unlike the
        // decimal parse in the non-CI goods receipt presenter.
        ViewModel.SearchFields.Add(_totalReceiptAmount = new SearchFieldViewModel { Name = "Total Receipt Amount", Operator = "Equals", Value = _defaultSearchParams.TotalReceiptAmount });
        ViewModel.SearchFields.Add(_backOrderNumber = new SearchFieldViewModel { Name = "Back Order Number", Operator = "Equals", Value = _defaultSearchParams.BackOrderNumber });
    }

    protected override IApiCollection<IGoodsReceiptDetailsCI> OnSearchAsync(int page_size)
    {

        // Only these four values are set on the new object, so no other setting from the defaults
        // reaches the search.
        var search_params = new GoodsReceiptCISearchOptions
        {
            PurchaseOrderNumber = _purchaseOrderNumberField.Value,
            LocationCode = _locationCode.Value,
            TotalReceiptAmount = _totalReceiptAmount.Value,
            BackOrderNumber = _backOrderNumber.Value
        };

        var search_element = _searchMapper.Map(search_params);

        var options = new RequestOptions(page_size);

        return Client.SearchGoodsReceiptListCIAsync(search_element, options);
    }
}
