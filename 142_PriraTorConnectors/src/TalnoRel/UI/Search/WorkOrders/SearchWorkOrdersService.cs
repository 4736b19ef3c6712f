/*
 * Runs work order searches for the search window. The user's conditions become a query string, a
 * filter fixed at construction is put in front of it when enabled, and the client returns the
 * results in the sort order given at construction. Only the description field is offered for
 * searching.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders;

public class SearchWorkOrdersService : ISearchService<WorkOrder>
{
    private readonly PrimeClient _client;

    private readonly SearchConditionMapper<WorkOrderSearchApiFieldsMapper, SearchWorkOrdersDisplayFields, WorkOrderFields>
        _conditionMapper = new();

    /// <summary>
    /// Static, so every service instance shares one display-field set.
    /// </summary>
    private static readonly SearchWorkOrdersDisplayFields _displayFields = new();

    public IReadOnlyList<SearchableField> SearchableFields { get; } =
    [
        _displayFields.Description.MakeSearchableField()
    ];

    public SearchWorkOrdersService(PrimeClient client, string filter_expression, bool has_filter_applied, SortOrder<WorkOrderFields> sort_order)
    {
        _client = client;
        FilterExpression = filter_expression;
        HasFilterApplied = has_filter_applied;
        SortOrder = sort_order;
    }

    /// <summary>
    /// Joins the parts with a comma when both exist: filter "a" and conditions "b" give "a,b", and
    /// empty conditions give just "a". With no applied filter, the condition string is returned as
    /// is, even when it is empty.
    /// </summary>
    private string CombineQuery(string sub_query)
    {
        if (HasFilterApplied && !string.IsNullOrEmpty(FilterExpression))
        {
            if (!string.IsNullOrEmpty(sub_query))
            {
                return FilterExpression + "," + sub_query;
            }
            else
            {
                return FilterExpression;
            }
        }
        else
        {
            return sub_query;
        }
    }

    public async Task<IEnumerable<WorkOrder>> Search(IReadOnlyList<FieldSearchCondition> search_conditions,
        CancellationToken token)
    {
        var query = _conditionMapper.MapSearchConditions(search_conditions);
        var final_query = CombineQuery(query);
        // The results are gathered into a list before returning, and the token is passed both to
        // the request and to the gathering.
        return await _client.SearchWorkOrders(final_query, SortOrder, token).ToListAsync(token);
    }

    public bool HasFilterApplied { get; }
    public string FilterExpression { get; }
    public SortOrder<WorkOrderFields> SortOrder { get; }
}
