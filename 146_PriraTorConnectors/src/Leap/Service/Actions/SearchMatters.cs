/*
 * Serves matter searches: it offers one Matters search type whose fields all use Contains, and
 * runs a query by first reading the session's firm id, then posting one or more matter search
 * queries to the client. Every query is pinned to that firm with an exact FirmId term. Results
 * from several queries are merged, de-duplicated by matter id and mapped to search nodes whose
 * property keys match NodeProperties.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.Service.Authentication;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authentication;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.Abstractions;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    internal class SearchMatters : ISearchHandler<SearchSettings>
    {
        /// <summary>
        /// Returns the settings unchanged; this handler reads no extra action settings.
        /// </summary>
        public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
            => existing_settings;
        
        public void AppendSettingDefinitions(IContext context, ISettings search_settings)
        {
            
        }
        
        /// <summary>
        /// Filter field ids that reach QueryConvert are parsed as TermNameEnum names, so each id
        /// listed here must match one of them, ignoring case; the second value is only a display
        /// label.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            var operators = new[] { FilterOperators.Contains };

            var matters_type = new SearchType("Matters", "Matters");
            matters_type.Fields.AddRange(new List<SearchField>
            {
                new("CustomDescription", "Description", operators),
                new("FirstDescriptionLong", "Client", operators),
                new("FileNumber", "Matter Number", operators),
                new("MatterStatus", "Status", operators),
                new("MatterType", "Matter Type", operators),
                new("State", "State", operators)
            });
            
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { matters_type }));
        }

        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, LeapClient client, CancellationToken cancellation_token)
        {
            // The session supplies the firm id that every matter query must carry; a failed lookup
            // throws rather than returning a status result.
            var session_result = await client.GetSessionInfoAsync(cancellationToken: default).ConfigureAwait(false);
            if (!session_result.Success)
                throw new Exception(session_result.ErrorMessage);
            var session_info = session_result.Value;
            
            var firm_id = session_info.FirmId.ToString();
            // An Or query with filters is sent as one query per filter and the matches are merged.
            var queries = search_query.Operator == LogicalOperators.And || !search_query.Filters.Any()
                ? new List<MatterSearchQuery> { QueryConvert(search_query, firm_id) }
                : OrQueryConvert(search_query, firm_id);

            // Gathers matches across all queries; an Or query with filters A and B sends two
            // queries and appends both result lists here.
            var matters = new List<MatterSearchItem>();
            // queries always holds at least one item, either a single And or filterless query or
            // one per Or filter, so result is set before it is read below.
            var result = default(ClientResult<List<MatterSearchItem>>);
            foreach (var matter_query in queries)
            {
                result = await client.MattersSearchPostAsync(matter_query).ConfigureAwait(false);
                // Stops at the first failed call; that failure then decides the return value, and
                // any matches gathered so far are discarded.
                if (!result.Success)
                    break;
                matters.AddRange(result.Value);
            }

            // DistinctBy drops a matter that more than one Or query returned, keeping its first
            // occurrence; the node id and the Id property are both the matter id as text.
            return result.Success 
                ? (matters.DistinctBy(matter => matter.MatterId).Select(matter => 
                        new SearchNode()
                        {
                            Id = $"{matter.MatterId}",
                            IsContainer = false, 
                            Name = matter.CustomDescription,
                            HasChildren = false,
                            Properties = new Dictionary<string, string>()
                            {
                                { "Id", $"{matter.MatterId}" },
                                { "Number", matter.FileNumber },
                                { "Description", matter.CustomDescription },
                                { "ClientName", matter.FirstDescription },
                                { "State", matter.State },
                                { "Status", matter.MatterStatus },
                                { "Type", matter.MatterType }
                            }
                        }), 
                    null)
                : (null, new SearchNodesResult(result.ToStatusCode(), result.ErrorMessage));
        }
        
        /// <summary>
        /// Only an And query turns its filters into terms; any other operator sends just the firm
        /// id term, so Search sends Or filters through OrQueryConvert instead.
        /// </summary>
        private static MatterSearchQuery QueryConvert(SearchQuery search_query, string firm_id)
        {
            var query = new MatterSearchQuery();

            // Starts from an empty term list so that the FirmId check below still runs when there
            // are no filters.
            query.SearchTerms = new List<MatterSearchTerm>();

            if (search_query.Operator == LogicalOperators.And) 
            {
                foreach (var filter in search_query.Filters)
                {
                    // The name lookup ignores case, so an id that differs only in case still
                    // matches; an id that names no enum member makes Enum.Parse throw
                    // ArgumentException.
                    var term_name = (MatterSearchTerm.TermNameEnum)Enum.Parse(typeof(MatterSearchTerm.TermNameEnum), filter.FieldId, true);
                    
                    // Every term uses Contains regardless of the filter's own operator, which
                    // matches the single operator offered in GetSearchTypesAsync.
                    var query_element = new MatterSearchTerm()
                    {
                        TermName = term_name,
                        TermOption = MatterSearchTerm.TermOptionEnum.Contains,
                        TermValue = filter.Value
                    };
                    
                    query.SearchTerms.Add(query_element);
                }
            }

            // NOTE: Including the firm id in the query, requires all queries to include 
            // this search term.  So even if we've not entered any other search, we still need 
            // to add this term to the query
            if (!query.SearchTerms.Any(x => x.TermName == MatterSearchTerm.TermNameEnum.FirmId))
            {
                // This term is added only when no filter already supplied a FirmId term; the firm
                // match is exact, unlike the Contains filter terms.
                var query_element = new MatterSearchTerm()
                {
                    TermName = MatterSearchTerm.TermNameEnum.FirmId,
                    TermOption = MatterSearchTerm.TermOptionEnum.Exact,
                    TermValue = firm_id
                };

                query.SearchTerms.Add(query_element);
            }

            return query;
        }

        /// <summary>
        /// Builds one query per filter, each scoped to the firm, for an Or search.
        /// </summary>
        private static List<MatterSearchQuery> OrQueryConvert(SearchQuery search_query, string firm_id)
            => search_query.Filters.Select(filter => QueryConvert(new SearchQuery { Operator = LogicalOperators.And, Filters = { filter } }, firm_id)).ToList();

        /// <summary>
        /// These keys are the same keys written to each node's Properties in Search; the second
        /// value is the display label.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = new[]
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("Number", "Number", NodePropertyTypes.String),
            new NodeProperty("Description", "Description", NodePropertyTypes.String),
            new NodeProperty("ClientName", "Client", NodePropertyTypes.String),
            new NodeProperty("State", "State", NodePropertyTypes.String),
            new NodeProperty("Status", "Status", NodePropertyTypes.String),
            new NodeProperty("Type", "Matter Type", NodePropertyTypes.String)
        };
    }
}
