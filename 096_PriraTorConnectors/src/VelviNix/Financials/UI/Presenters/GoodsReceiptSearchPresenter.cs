/*
 * Builds the goods receipt search window and runs its searches. Once the view model is configured,
 * five fields filled from the default options are added to it. On each search their current text
 * is read back, and the total receipt text is parsed into a nullable decimal. The resulting
 * options are mapped to a search element and sent to the client with the page size. Amount text
 * that does not parse stops the search with a FormatException before the client is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PriraTor.Connectors.Sdk.Service.Parameters;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Presenters;

public class GoodsReceiptSearchPresenter : SearchPresenterBase<IGoodsReceiptDetails>
{
    private readonly GoodsReceiptSearchOptions _defaultSearchParams;
    private readonly GoodsReceiptSearchMapper _searchMapper = new();

    private SearchFieldViewModel _purchaseOrderNumberField;
    private SearchFieldViewModel _purchasingSystem;
    private SearchFieldViewModel _totalReceiptIncludingBaseAmount;
    private SearchFieldViewModel _reference1Field;
    private SearchFieldViewModel _reference2Field;

    public GoodsReceiptSearchPresenter(
        ILogger logger,
        IFinancialsClient client,
        IEnumerable<string> display_fields,
        GoodsReceiptSearchOptions default_search_params,
        IEnumerable<IGoodsReceiptDetails> initial_search_results)
        : base(logger, client)
    {
        // Must not be null, because AddSearchFields reads every field default from it.
        _defaultSearchParams = default_search_params;
        ConfigureViewModel(display_fields, initial_search_results, false);
        AddSearchFields();
    }

    protected override void AddSearchFields()
    {
        ViewModel.SearchFields.Add(_purchaseOrderNumberField = new SearchFieldViewModel { Name = "PO Number", Operator = "Equals", Value = _defaultSearchParams.PurchaseOrderNumber });
        ViewModel.SearchFields.Add(_purchasingSystem = new SearchFieldViewModel { Name = "Purchasing System", Operator = "Equals", Value = _defaultSearchParams.PurchasingSystem });
        // The nullable decimal is shown as text. A null default becomes an empty string, which
        // OnSearchAsync turns back into null.
        ViewModel.SearchFields.Add(_totalReceiptIncludingBaseAmount = new SearchFieldViewModel { Name = "Total Receipt (Including Base Amount)", Operator = "Equals", Value = _defaultSearchParams.TotalReceiptIncludingBaseAmount.ToString() });
        ViewModel.SearchFields.Add(_reference1Field = new SearchFieldViewModel { Name = "Reference 1", Operator = "Equals", Value = _defaultSearchParams.Reference1 });
        ViewModel.SearchFields.Add(_reference2Field = new SearchFieldViewModel { Name = "Reference 2", Operator = "Equals", Value = _defaultSearchParams.Reference2 });
    }

    protected override IApiCollection<IGoodsReceiptDetails> OnSearchAsync(int page_size)
    {
        // Empty or null text leaves the amount null. For example, "250.75" becomes 250.75m, while
        // "abc" throws below.
        var total_receipt_str = _totalReceiptIncludingBaseAmount.Value;
        decimal? total_receipt = null;

        if (!string.IsNullOrEmpty(total_receipt_str))
        {
            // decimal.TryParse uses the current culture, as ToString does above, so a default
            // shown in the field parses back to the same value.
            if (decimal.TryParse(total_receipt_str, out var val))
            {
                total_receipt = val;
            }
            else
            {
                throw new FormatException($"The value, '{total_receipt_str}', for the Total Receipt Amount setting is not a valid decimal format");
            }
        }

        // Only these five values are set, so any other property of the defaults is not carried
        // into the search.
        var search_params = new GoodsReceiptSearchOptions
        {
            PurchaseOrderNumber = _purchaseOrderNumberField.Value,
            PurchasingSystem = _purchasingSystem.Value,
            TotalReceiptIncludingBaseAmount = total_receipt,
            Reference1 = _reference1Field.Value,
            Reference2 = _reference2Field.Value
        };

        var search_element = _searchMapper.Map(search_params);

        var options = new RequestOptions(page_size);

        return Client.SearchGoodsReceiptListAsync(search_element, options);
    }
}
