/*
 * Serves the work order search: it lists the searchable fields, translates a model field name to
 * its search API name, and runs a query through the client. The lookup mapper turns field names
 * into enum values and back. The display fields decide which enum values are offered and under
 * which labels. The search mapper supplies the API name. A query that names an id is sent as a
 * direct fetch; any other query becomes a streamed search with a sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;


namespace PriraTor.Connectors.TalnoRel.Service.Actions
{
    internal class SearchWorkOrders : ISearchHandler<WorkOrder>
    {
        private readonly WorkOrderLookupFieldsMapper _lookupFieldsMapper = new();
		private readonly SearchWorkOrdersDisplayFields _displayFields = new();
		private readonly WorkOrderSearchApiFieldsMapper _searchApiFieldsMapper = new();


		public (string, string) SearchType => ("SearchWorkOrders", "Search for Work Orders");

        public string NameFieldId => "label";


        /// <summary>
        /// Lists only the enum values that have a display entry, as pairs of mapped key and display
        /// name, sorted by key.
        /// </summary>
        public IReadOnlyList<(string, string)> GetModelFields() =>
            Enum.GetValues(typeof(Api.Models.Fields.WorkOrderFields))
            .Cast<Api.Models.Fields.WorkOrderFields>()
            .Where(x => _displayFields.Fields.ContainsKey(x))
            .Select(x => (_lookupFieldsMapper.MapToString(x), _displayFields.Fields[x].DisplayName))
            .OrderBy(x => x.Item1)
            .ToArray();


        /// <summary>
        /// Passes through the enum: the model field string is first mapped to its enum value, and
        /// that value is then mapped to the search API field name.
        /// </summary>
        public string ConvertModelFieldToSearch(string model_field)
        {
            var lookup_field = _lookupFieldsMapper.MapToEnum(model_field);
            return _searchApiFieldsMapper.Map(lookup_field);
        }


        public IFieldExtractor<WorkOrder> FieldExtractor => new WorkOrderFieldExtractor();

        public async IAsyncEnumerable<WorkOrder> ExecuteSearchAsync(IContext context, PrimeClient client, SearchOptions search_params, [System.Runtime.CompilerServices.EnumeratorCancellation] System.Threading.CancellationToken cancellation_token)
        {
            // The pattern has no anchors, so a query such as status.eq(x) and id.eq(ab-12) still
            // takes this branch and fetches only work order ab-12.
            if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
            {
                var work_order_id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;
                context.Logger.LogInformation("Getting Work Order by Id");

                var result = await client.GetWorkOrderById(work_order_id, cancellation_token).ConfigureAwait(false);
                yield return result;
            }
            else
            {
                context.Logger.LogInformation("Searching Work Orders");

                // The sort expression is converted by the lookup mapper before the search runs,
                // and the results are streamed back one at a time.
                var sort_order = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);
                await foreach (var result in client.SearchWorkOrders(search_params.QueryExpression, sort_order, cancellation_token).ConfigureAwait(false))
                {
                    yield return result;
                }
            }
        }
    }
}
