/*
 * Builds the purchase order search dialog on top of the shared search presenter. The constructor
 * has the base class create the view model, then adds eight search fields whose starting values
 * come from the default options. On each search, OnSearchAsync copies the current field values
 * into a new PurchaseOrderSearchOptions, maps it to a search element and asks the client for a
 * paged list of purchase orders. The field references kept here link what the user typed to the
 * query, and a reset rebuilds them from the same defaults.
 */
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

/// <summary>
/// Supplies the purchase order fields and query to the shared dialog flow; the base class owns the
/// commands, paging, result columns and status text.
/// </summary>
public class PurchaseOrderSearchPresenter : SearchPresenterBase<IPurchaseOrderDetails>
{
    /// <summary>
    /// Every search field takes its starting value from here on first build and on each reset;
    /// PurchasingSystem is copied from it on every search because no field exposes it.
    /// </summary>
    private readonly PurchaseOrderSearchOptions _defaultSearchParams;
    private readonly PurchaseOrderSearchMapper _searchMapper = new PurchaseOrderSearchMapper();

    /// <summary>
    /// These references are reassigned each time AddSearchFields runs, so after a reset they point
    /// at the new view models in SearchFields rather than the discarded ones.
    /// </summary>
    private SearchFieldViewModel _purchaseOrderNumberField;
    private SearchFieldViewModel _purchaseOrderStatusField;
    private SearchFieldViewModel _supplierAccountNumberField;
    private SearchFieldViewModel _reference1Field;
    private SearchFieldViewModel _reference2Field;
    private SearchFieldViewModel _user1Field;
    private SearchFieldViewModel _user2Field;
    private SearchFieldViewModel _user3Field;

    public PurchaseOrderSearchPresenter(ILogger logger,
                                        IFinancialsClient client,
                                        IEnumerable<string> display_fields,
                                        PurchaseOrderSearchOptions default_search_params,
                                        IEnumerable<IPurchaseOrderDetails> initial_search_results)
        : base(logger, client)
    {
        // Stored before the calls below because AddSearchFields reads it.
        _defaultSearchParams = default_search_params;

        // NOTE: filterExpression is not available in the UI for PO fetch
        ConfigureViewModel(display_fields, initial_search_results);
        // Must follow ConfigureViewModel, which creates the ViewModel whose SearchFields this
        // fills; has_filter keeps its default of false, so status messages never mention
        // filtering.
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        // Operator is set only on the view model; OnSearchAsync copies just each field's Value
        // into the options.
        ViewModel.SearchFields.Add(_purchaseOrderNumberField = new SearchFieldViewModel
        {
            Name = "PO Number",
            Operator = "Contains",
            Value = _defaultSearchParams.PONumber,
        });

        ViewModel.SearchFields.Add(_purchaseOrderStatusField = new SearchFieldViewModel
        {
            Name = "PO Status",
            Operator = "Equals",
            Value = _defaultSearchParams.POStatus,
        });

        ViewModel.SearchFields.Add(_supplierAccountNumberField = new SearchFieldViewModel
        {
            Name = "Supplier Account Number",
            Operator = "Equals",
            Value = _defaultSearchParams.SupplierAccountNumber,
        });

        ViewModel.SearchFields.Add(_reference1Field = new SearchFieldViewModel
        {
            Name = "Reference 1",
            Operator = "Equals",
            Value = _defaultSearchParams.Reference1,
        });

        ViewModel.SearchFields.Add(_reference2Field = new SearchFieldViewModel
        {
            Name = "Reference 2",
            Operator = "Equals",
            Value = _defaultSearchParams.Reference2,
        });

        ViewModel.SearchFields.Add(_user1Field = new SearchFieldViewModel
        {
            Name = "User Field 1",
            Operator = "Equals",
            Value = _defaultSearchParams.UserField1,
        });

        ViewModel.SearchFields.Add(_user2Field = new SearchFieldViewModel
        {
            Name = "User Field 2",
            Operator = "Equals",
            Value = _defaultSearchParams.UserField2,
        });

        ViewModel.SearchFields.Add(_user3Field = new SearchFieldViewModel
        {
            Name = "User Field 3",
            Operator = "Equals",
            Value = _defaultSearchParams.UserField3,
        });
    }

    /// <summary>
    /// Called by the base class with its page size of 50 and returned without awaiting; the base
    /// class wraps the collection for incremental loading and runs the first load.
    /// </summary>
    protected override IApiCollection<IPurchaseOrderDetails> OnSearchAsync(int page_size)
    {
        // Built fresh from what is in the fields at the moment of the search, so edits made since
        // the last search are picked up.
        PurchaseOrderSearchOptions search_params = new PurchaseOrderSearchOptions
        {
            PurchasingSystem = _defaultSearchParams.PurchasingSystem,
            SupplierAccountNumber = _supplierAccountNumberField.Value,
            PONumber = _purchaseOrderNumberField.Value,
            POStatus = _purchaseOrderStatusField.Value,
            Reference1 = _reference1Field.Value,
            Reference2 = _reference2Field.Value,
            UserField1 = _user1Field.Value,
            UserField2 = _user2Field.Value,
            UserField3 = _user3Field.Value,
        };

        // The mapper turns the filled options into the search element the client call takes.
        ISearchElement<PurchaseOrderSearchFields> search = _searchMapper.Map(search_params);
        // Carries the page size through to the client request.
        RequestOptions request_options = new RequestOptions(page_size);
        return Client.SearchPurchaseOrderListAsync(search, request_options);
    }
}
