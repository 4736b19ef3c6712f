/*
 * Builds the purchase order CI search window and runs its searches. After the view model is
 * configured, five fields filled from the default options are added: the PO number uses "Contains"
 * and the rest use "Equals". On each search the current text of all five fields goes into a new
 * options object, which is mapped to a search element and sent to the client with the requested
 * page size. Nothing outside these five fields is taken from the defaults when searching, and the
 * field references exist only after AddSearchFields has run.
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

public class PurchaseOrderSearchCIPresenter : SearchPresenterBase<IPurchaseOrderDetailsCI>
{
    private readonly PurchaseOrderCISearchOptions _defaultSearchParams;
    private readonly PurchaseOrderCISearchMapper _searchMapper = new();

    private SearchFieldViewModel _purchaseOrderNumberField;
    private SearchFieldViewModel _purchaseOrderStatusField;
    private SearchFieldViewModel _supplierAccountNumberField;
    private SearchFieldViewModel _reference1Field;
    private SearchFieldViewModel _locationCode;

    public PurchaseOrderSearchCIPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        PurchaseOrderCISearchOptions default_search_params,
        IEnumerable<IPurchaseOrderDetailsCI> initial_search_results)
        : base(logger, client)
    {
        // Must not be null, because AddSearchFields reads every field default from it.
        _defaultSearchParams = default_search_params;
        ConfigureViewModel(display_fields, initial_search_results, false);
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        // This is the only field set to "Contains". The other four fields use "Equals".
        ViewModel.SearchFields.Add(_purchaseOrderNumberField = new SearchFieldViewModel { Name = "PO Number", Operator = "Contains", Value = _defaultSearchParams.PONumber });
        ViewModel.SearchFields.Add(_purchaseOrderStatusField = new SearchFieldViewModel { Name = "PO Status", Operator = "Equals", Value = _defaultSearchParams.POStatus });
        ViewModel.SearchFields.Add(_supplierAccountNumberField = new SearchFieldViewModel { Name = "Supplier Account Number", Operator = "Equals", Value = _defaultSearchParams.SupplierAccountNumber });
        ViewModel.SearchFields.Add(_reference1Field = new SearchFieldViewModel { Name = "Reference 1", Operator = "Equals", Value = _defaultSearchParams.Reference1 });
        ViewModel.SearchFields.Add(_locationCode = new SearchFieldViewModel { Name = "Location Code", Operator = "Equals", Value = _defaultSearchParams.LocationCode });
    }

    protected override IApiCollection<IPurchaseOrderDetailsCI> OnSearchAsync(int page_size)
    {

        // A new object is built instead of a copy of the defaults, so any default property without
        // a field here is left unset in the search.
        var search_params = new PurchaseOrderCISearchOptions
        {
            SupplierAccountNumber = _supplierAccountNumberField.Value,
            PONumber = _purchaseOrderNumberField.Value,
            POStatus = _purchaseOrderStatusField.Value,
            Reference1 = _reference1Field.Value,
            LocationCode = _locationCode.Value
        };

        var search_element = _searchMapper.Map(search_params);

        var options = new RequestOptions(page_size);

        return Client.SearchPurchaseOrderListCIAsync(search_element, options);
    }
}
