/*
 * Builds the purchase invoice search window and runs its searches. The view model is configured
 * first, and then three "Equals" fields filled from the defaults are added. On each search the
 * document register and supplier ledger name are copied from the defaults, while the reference,
 * supplier account and amount come from what the user typed. The user can narrow those three
 * values but has no field for the register or the ledger. The options are mapped to a search
 * element and sent to the client with the page size.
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

public class PurchaseInvoiceSearchPresenter : SearchPresenterBase<IPurchaseInvoiceDetails>
{
    private readonly PurchaseInvoiceSearchOptions _defaultSearchParams;
    private readonly PurchaseInvoiceSearchMapper _searchMapper = new();


    private SearchFieldViewModel _documentReferenceField;
    private SearchFieldViewModel _supplierAccountNumberField;
    private SearchFieldViewModel _invoiceAmountField;

    public PurchaseInvoiceSearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        PurchaseInvoiceSearchOptions default_search_params,
        IEnumerable<IPurchaseInvoiceDetails> initial_search_results)
        : base(logger, client)
    {
        // Must not be null, because AddSearchFields and every search read from it.
        _defaultSearchParams = default_search_params;
        ConfigureViewModel(display_fields, initial_search_results, false);
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        ViewModel.SearchFields.Add(_documentReferenceField = new SearchFieldViewModel { Name = "Document Reference", Operator = "Equals", Value = _defaultSearchParams.DocumentReference });
        ViewModel.SearchFields.Add(_supplierAccountNumberField = new SearchFieldViewModel { Name = "Supplier Account Number", Operator = "Equals", Value = _defaultSearchParams.SupplierAccountNumber });
        // The amount is kept as text and passed to the options exactly as typed.
        ViewModel.SearchFields.Add(_invoiceAmountField = new SearchFieldViewModel { Name = "Invoice Amount", Operator = "Equals", Value = _defaultSearchParams.Amount });
    }

    protected override IApiCollection<IPurchaseInvoiceDetails> OnSearchAsync(int page_size)
    {
        
        var search_params = new PurchaseInvoiceSearchOptions
        {
            DocumentRegister = _defaultSearchParams.DocumentRegister,
            SupplierLedgerName = _defaultSearchParams.SupplierLedgerName,
            DocumentReference = _documentReferenceField.Value,
            SupplierAccountNumber = _supplierAccountNumberField.Value,
            Amount = _invoiceAmountField.Value
        };

        var search_element = _searchMapper.Map(search_params);

        var options = new RequestOptions(page_size);

        return Client.SearchPurchaseInvoiceListAsync(search_element, options);
    }

}
