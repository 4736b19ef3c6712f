/*
 * Implements the search handler for work orders. GetModelFields and ConvertModelFieldToSearch both
 * go through the lookup-fields mapper. The first turns each WorkOrderFields value that has a
 * display entry into its lookup string. The second turns a lookup string back into the enum and
 * then into the search API's field name. ExecuteSearchAsync either fetches one work order by id or
 * streams a search, depending on whether the query expression matches the id pattern.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;
using TaskAsyncEnumerableExtensions = System.Threading.Tasks.TaskAsyncEnumerableExtensions;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal class SearchWorkOrders : ISearchHandler<WorkOrder>
{
    private readonly WorkOrderLookupFieldsMapper _lookupFieldsMapper = new();
    private readonly SearchWorkOrdersDisplayFields _displayFields = new();
    private readonly WorkOrderSearchApiFieldsMapper _searchApiFieldsMapper = new();

    public (string Type, string Label) SearchType => (nameof(SearchWorkOrders), "Search for Work Orders");

    public string NameFieldId => "label";

    /// <summary>
    /// A new extractor is created on every read of this property.
    /// </summary>
    public IFieldExtractor<WorkOrder> FieldExtractor => new WorkOrderFieldExtractor();

    public IReadOnlyList<(string Value, string Display)> GetModelFields()
    {
        // Enum values with no display entry are left out, and the remaining pairs are sorted by
        // lookup string.
        return Enum.GetValues(typeof(Api.Models.Fields.WorkOrderFields)).Cast<Api.Models.Fields.WorkOrderFields>()
            .Where(x => _displayFields.Fields.ContainsKey(x))
            .Select(x => (_lookupFieldsMapper.MapToString(x), _displayFields.Fields[x].DisplayName))
            .OrderBy(x => x.Item1)
            .ToArray();
    }

    public string ConvertModelFieldToSearch(string modelField)
    {
        var enumVal = _lookupFieldsMapper.MapToEnum(modelField);
        return _searchApiFieldsMapper.Map(enumVal);
    }

    public async IAsyncEnumerable<WorkOrder> ExecuteSearchAsync(
        IContext context,
        PrimeClient client,
        SearchOptions searchParams,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // A query that matches the id pattern yields exactly one item, fetched by the captured
        // "id" group. The sort expression is used only on the search path.
        if (Constants.IdQueryPattern.IsMatch(searchParams.QueryExpression))
        {
            var match = Constants.IdQueryPattern.Match(searchParams.QueryExpression);
            var id = match.Groups["id"].Value;

            context.Logger.LogInformation("Getting Work Order by Id");
            var model = await client.GetWorkOrderById(id, cancellationToken).ConfigureAwait(false);

            yield return model;
        }
        else
        {
            context.Logger.LogInformation("Searching Work Orders");
            var sortOrder = _lookupFieldsMapper.MapToSortOrder(searchParams.SortExpression);
            // Items are yielded as the client produces them, and the enumerator-cancellation token
            // flows through to the client.
            await foreach (var model in client.SearchWorkOrders(searchParams.QueryExpression, sortOrder, cancellationToken).ConfigureAwait(false))
            {
                yield return model;
            }
        }
    }

}
