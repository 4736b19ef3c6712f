/*
 * Provides a record search action for the connector. The settings add a record-type filter and a
 * cap on results, and GetSearchTypesAsync exposes a single "Record" type that can filter on title,
 * number and URI. SearchNodesAsync passes the query to SearchRecordsAsync, which turns the
 * non-empty filters and the record-type setting into one query string. It sends that string
 * through a service client created from the shared connector and maps each returned record to a
 * node keyed by its record number. Failures come back as status codes rather than exceptions, and
 * an HTTP 401 from the service becomes a security error.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions
{
    /// <summary>
    /// Keeps no per-search state, so the only shared dependency is the connector that creates a new
    /// service client for each search.
    /// </summary>
    internal class RecordSearchProvider : ISearch
    {
        // Search settings
        private const string RECORD_TYPE_FILTERS = "RecordTypeFilters";
        /// <summary>
        /// These keys name both the settings declared in SettingDefinitions and the values read
        /// back in SearchRecordsAsync, so the two places must use the same constant.
        /// </summary>
        private const string MAX_RESULTS = "MaxResults";


        // TRIM Connector
        private readonly Connector _connector;


        // Constructor
        public RecordSearchProvider(Connector connector)
        {
            // Validate
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }


        // Init settings provided by this action handler
        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            // The filter is read back as a list of names; each name becomes one "name:" term
            // joined by "or" in ConvertRecordTypesToSearchString.
            search_settings.AddTextSetting(RECORD_TYPE_FILTERS, "Record Type Filters", "Enter the record type filters for this search (i.e. \"Document,Letter\"), or blank to not filter record types");
            // The numeric validation and the default "200" matter because SearchRecordsAsync reads
            // this setting as an int and sends it as the num parameter.
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");
            return true;
        }


        // Returns a list of search types provided for this action handler. Each type's fields define the filter features available for the type.
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // The field ids below are copied verbatim into the query as "fieldId:value", so they
            // must match field names the service accepts.
            var search_type1 = new SearchType("Record", "Record");
            // Only the title offers Contains, which ConvertFilterToSearchString wraps in
            // wildcards; number and URI support exact matches only.
            search_type1.Fields.Add(new SearchField("typedTitle", "Title", [FilterOperators.Contains], ""));
            search_type1.Fields.Add(new SearchField("number", "Number", [FilterOperators.Is], ""));
            search_type1.Fields.Add(new SearchField("uri", "URI", [FilterOperators.Is], ""));

            var search_types = new List<SearchType> { search_type1 };

            // The list is built without awaiting, so it is wrapped in an already-completed task.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.ActionSuccess, search_types));
        }


        // Search metadata nodes
        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            // All exceptions from the search stop here, so callers only ever see a
            // SearchNodesResult.
            try
            {
                // Query for records
                return await SearchRecordsAsync(context, connection_settings, search_settings, search_query);
            }
            catch (Exception ex) when (ex is ServiceStack.WebServiceException && (ex as ServiceStack.WebServiceException).StatusCode == 401)
            {
                // Invalid login
                context.Logger.LogWarning(ex, $"{ex}");
                // The 401 filter runs first, so an authentication failure is reported as a
                // security error and not as a general error.
                return new SearchNodesResult(StatusCodes.ActionSecurityError, ex.Message);
            } 
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, $"{ex}");
                // Any other failure, including a client that cannot be created, is logged and
                // returned as ActionError with the exception message.
                return new SearchNodesResult(StatusCodes.ActionError, $"SearchNodesAsync Ex: {ex.Message}");
            }
        }


        // Search records
        private async Task<SearchNodesResult> SearchRecordsAsync(IContext context, ISettings connection_settings, ISettings search_settings, SearchQuery search_query)
        {
            // Get a TRIM Service client
            using var client = _connector.CreateServiceClient(context, connection_settings);

            // Get record types
            var record_type_filters = search_settings.Value<IEnumerable<string>>(RECORD_TYPE_FILTERS);
            // An empty setting gives an empty string, which the join below drops, so no type
            // clause is added.
            var search_record_types = ConvertRecordTypesToSearchString(record_type_filters);

            // Get filters
            var search_filters = search_query.Filters.Where(i => !string.IsNullOrEmpty(i.Value)).Select(i => ConvertFilterToSearchString(i));

            // Get specified search fields
            var search_fields = "&fields=uri&fields=number&fields=title&fields=recordType&fields=isContainer&fields=dateRegistered";

            // Get max records to return
            int max_results = search_settings.Value<int>(MAX_RESULTS);
            // The cap is appended as a URL parameter after the field list, outside the " &
            // "-joined search clauses.
            var max_records = $"&num={max_results}";

            // Search TRIM
            var query_string = string.Join(" & ", search_filters.Concat(new[] { search_record_types }).Where(s => !string.IsNullOrEmpty(s))) + search_fields + max_records;
            // Example: a title filter Contains "budget" with types Document and Letter and a cap
            // of 200 gives "typedTitle:*budget* & type:[name:Document or
            // name:Letter]&fields=uri&fields=number&fields=title&fields=recordType&fields=isContainer&fields=dateRegistered&num=200".
            context.Logger.LogInformation($"Search query string: [{query_string}]");
            // The query gets a "D" prefix and is not tied to the caller's cancellation token. Both
            // the node Id and the RecordNumber property come from the record number, not the URI.
            var search_result = await client.SearchRecordsAsync($"D{query_string}", null, CancellationToken.None).ConfigureAwait(false);

            // Combine searched results
            var search_nodes = search_result.Results.Select(record => new SearchNode
            {
                Id = record.Number!.Value!,
                Name = record.Title!.Value!,
                IsContainer = record.IsContainer == true,
                Properties = new Dictionary<string, string>
                {
                    { "Title", record.Title!.Value!},
                    { "RecordNumber", record.Number!.Value!}
                }
            });

            // Success
            return new SearchNodesResult(StatusCodes.ActionSuccess, search_nodes);
        }


        // Convert record types to search string
        private static string ConvertRecordTypesToSearchString(IEnumerable<string> record_types)
        {
            // Check for any record types
            if (record_types.Any())
            {
                // Each configured name becomes its own term, e.g. "Letter" gives "name:Letter".
                var record_type_filters = record_types.Select(name => $"name:{name}");
                // Example: ["Document","Letter"] gives "type:[name:Document or name:Letter]".
                return $"type:[{string.Join(" or ", record_type_filters)}]";
            }
            // An empty string signals that there is no type clause, and the caller's IsNullOrEmpty
            // filter removes it from the join.
            return "";
        }


        // Convert filter to search string
        private static string ConvertFilterToSearchString(SearchFilter search_filter)
        {
            // The field id from GetSearchTypesAsync becomes the clause prefix, e.g. "number:".
            var filter_string = $"{search_filter.FieldId}:";
            // Any operator other than Is or Contains falls through, so the clause is only
            // "fieldId:" with no value.
            switch (search_filter.Operator)
            {
                case FilterOperators.Is:
                    // Is appends the value unchanged, e.g. number "REC/1" gives "number:REC/1".
                    filter_string += search_filter.Value;
                    break;
                case FilterOperators.Contains:
                    // Contains surrounds the value with wildcards, e.g. "budget" gives
                    // "typedTitle:*budget*". The bare "*" case is not reached from
                    // SearchRecordsAsync, which drops filters with empty values first.
                    filter_string += string.IsNullOrEmpty(search_filter.Value) == true ? "*" : $"*{search_filter.Value}*";
                    break;
            };
            return filter_string;
        }
    }
}
