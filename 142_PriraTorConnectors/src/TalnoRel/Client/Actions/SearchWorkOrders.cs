/*
 * Searches work orders for the connector in two ways: as a streamed lookup that returns results
 * directly, and as a modal search window where the user picks one record. The streamed search
 * switches to a single fetch by id when the query matches the id pattern; otherwise it runs a full
 * search. Both paths share one lookup field mapper, which turns the caller's sort expression into
 * a sort order and, for the window, its display field names into enum values.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.SDK.Search;
using PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using PriraTor.UI.Wpf;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TalnoRel.Client.Actions;

internal class SearchWorkOrders : ISearchHandler<WorkOrder>
{
    /// <summary>
    /// Shared by the search and window paths so both map sort and display fields the same way.
    /// </summary>
    private readonly LookupFieldsMappers.WorkOrderLookupFieldsMapper _lookupFieldsMapper = new();

    public string DefaultDisplayValueFormat => "{label}";

    public string DefaultHiddenValueFormat => "{id}";

    public RecordPlaceholderReplacer<WorkOrder> PlaceholderReplacer
        => new(new WorkOrderFieldExtractor());

    public IReadOnlyList<string> GetModelFields()
    {
        var mapper = new LookupFieldsMappers.WorkOrderLookupFieldsMapper();
        // Lists every WorkOrderFields value by its mapped string name, sorted alphabetically.
        return [.. Enum.GetValues<Api.Models.Fields.WorkOrderFields>().Select(mapper.MapToString).OrderBy(x => x)];
    }

    public async IAsyncEnumerable<WorkOrder> ExecuteSearchAsync(
        IContext context,
        PrimeClient client,
        SearchOptions search_params,
        [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        // A query matching the id pattern is matched a second time to pull out its "id" group and
        // yields exactly one fetched record.
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            var id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;
            context.Logger.LogInformation("Getting Work Order by Id");
            yield return await client.GetWorkOrderById(id, cancellation_token).ConfigureAwait(false);
        }
        else
        {
            context.Logger.LogInformation("Searching Work Orders");
            var sort_order = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

            // Results are yielded one by one as the client produces them, with the caller's
            // cancellation token passed through.
            await foreach (var model in client.SearchWorkOrders(search_params.QueryExpression, sort_order, cancellation_token).ConfigureAwait(false))
                yield return model;
        }
    }

    public (ActionResult, WorkOrder?) ShowSearchWindow(
        IContext context,
        PrimeClient client,
        SearchOptions search_params,
        IReadOnlyList<WorkOrder> initial_search_results)
    {
        // Turns the caller's display field names into enum values, which set the window's shown
        // columns.
        var display_fields = search_params.DisplayFields.Select(_lookupFieldsMapper.MapToEnum).ToArray();
        var sort = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);
        var search = new SearchWorkOrdersService(client, search_params.QueryExpression, search_params.UseQueryExpressionInSearchWindow, sort);
        var options = new SearchWorkOrdersWindowOptions(display_fields);
        // The initial results are passed in so the window opens already showing them.
        var window = new SearchPresenter<WorkOrder>(search, options, context.Logger, new NullWindowPositioner(), initial_search_results);
        context.Logger.LogInformation("Showing Work Orders Search");

        // ShowDialog returns a nullable bool, so only true is OK; false or null gives Cancelled
        // with no work order.
        return window.ShowDialog() == true
            ? (ActionResult.OK, window.SearchResult)
            : (ActionResult.Cancelled, null);
    }
}
