/*
 * Runs invoice searches for the search window. It turns the user's field conditions into a query
 * string, prepends a filter fixed at construction, and asks the client for invoices in the
 * configured sort order. The whole result is gathered into a list before returning. Only the
 * invoiced date and invoice number are offered as searchable fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Interop;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;

public class SearchArInvoicesService : ISearchService<ArInvoice>
{
    private readonly PrimeClient _client;

    /// <summary>
    /// This instance initializer reads the static _displayFields declared further down. That works
    /// because static fields are initialised before any instance is constructed.
    /// </summary>
    public IReadOnlyList<SearchableField> SearchableFields { get; } =
        new[]
        {
            _displayFields.InvoicedDate.MakeSearchableField(),
            _displayFields.InvoiceNumber.MakeSearchableField()
        };

    public SearchArInvoicesService(PrimeClient client, string? filter_expression,
        bool has_filter_applied,
        SortOrder<ArInvoiceFields> sort_order)
    {
        _client = client;
        FilterExpression = filter_expression;
        HasFilterApplied = has_filter_applied;
        SortOrder = sort_order;
    }

    /// <summary>
    /// Joins the fixed filter and the per-search query with a comma. For example, filter "a" and
    /// query "b" give "a,b". Filter "a" with an empty query gives "a".
    /// </summary>
    private string? CombineQuery(string? sub_query)
    {
        // When HasFilterApplied is false, FilterExpression is ignored even if it is set. The sub
        // query, which may be null or empty, is then returned unchanged.
        if (HasFilterApplied && !string.IsNullOrEmpty(FilterExpression))
        {
            if (!string.IsNullOrEmpty(sub_query))
            {
                return FilterExpression + "," + sub_query;
            }

            return FilterExpression;
        }

        return sub_query;
    }

    /// <summary>
    /// The call order is: map the UI conditions to a query string, merge it with the fixed filter,
    /// then run the client search with the stored SortOrder.
    /// </summary>
    public async Task<IEnumerable<ArInvoice>> Search(
        IReadOnlyList<FieldSearchCondition> search_conditions,
        CancellationToken token)
    {
        var conditions = _conditionMapper.MapSearchConditions(search_conditions);
        var combined = CombineQuery(conditions);
        // ToListAsync drains every result with the same token before returning, so cancelling
        // stops the whole enumeration.
        return await _client.SearchArInvoices(combined, SortOrder, token)
            .ToListAsync(token);
    }

    public bool HasFilterApplied { get; }

    public string? FilterExpression { get; }

    public SortOrder<ArInvoiceFields> SortOrder { get; }

    /// <summary>
    /// Static and shared by every service instance. Its type arguments tie the API field mapper to
    /// the display field paths above.
    /// </summary>
    private static readonly SearchConditionMapper<
        ArInvoiceSearchApiFieldsMapper,
        SearchArInvoicesDisplayFields,
        ArInvoiceFields> _conditionMapper = new();

    private static readonly SearchArInvoicesDisplayFields _displayFields = new();
}
