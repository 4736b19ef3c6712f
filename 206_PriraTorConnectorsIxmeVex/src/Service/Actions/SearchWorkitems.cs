/*
 * Handles work item searches: it advertises one "Workitems" search type with two equality-only
 * fields. It runs a query by converting it into a work item request, calling the client, and
 * turning each returned row into a leaf node whose property keys match NodeProperties. A failed
 * call returns a ConnectionFailed result instead of nodes.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using NodeProperty = PriraTor.Connectors.Sdk.Service.Actions.NodeProperty;
using NodePropertyTypes = PriraTor.Connectors.Sdk.Service.Actions.NodePropertyTypes;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
    internal class SearchWorkitems : ISearchHandler
    {
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Both fields share this array, so Equals is the only filter they accept.
            var filter_ops = new[] { FilterOperators.Equals };
            var Search_type = new SearchType("Workitems", "Workitems");
            var fields = new List<SearchField> { 
            
                new SearchField ("EmployeeId", "Employee Id", filter_ops),
                new SearchField ("MatterId", "Matter Id",   filter_ops),

            };

            Search_type.Fields.AddRange(fields);

            // The result is always Success; nothing here calls the remote service.
            var Result = new GetSearchTypesResult(StatusCodes.Success, search_types: [Search_type]);

            return Task.FromResult(Result);
        }

        /// <summary>
        /// The query is converted to a work item search, and each work item is returned as a node.
        /// </summary>
        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, IxmeVexClient client)
        {
            var request = SearchAction.QueryConvert<WorkitemSearchRequest>(search_query);

            // ConfigureAwait(false) lets the rest of the method continue without returning to the
            // caller's synchronization context.
            var workitem_list = await client.WorkitemSearchAsync(request).ConfigureAwait(false);

            if (workitem_list.Success)
            {
                // Select is lazy, so nodes are built only when the caller enumerates them; if
                // Value or Rows is null, List is null.
                var List = workitem_list.Value?.Rows?.Select(workitem => new SearchNode
                {
                    Id = $"{workitem.Id}",
                    IsContainer = false,
                    Name = workitem.Title,
                    HasChildren = false,
                    Properties = new()
                    {
                        { "Id", $"{workitem.Id}" },
                        { "Title", workitem.Title },
                        { "StartTime", workitem.StartTime.ToString() }
                    },
                });

                // When Rows is null, both tuple items are null, so callers cannot rely on exactly
                // one of them being set.
                return (List, null);
            }
            else
            {
                // Every failure is reported as ConnectionFailed with the client's error message,
                // whatever the cause.
                return (null, new SearchNodesResult(StatusCodes.ConnectionFailed, workitem_list.ErrorMessage));
            }


        }

        /// <summary>
        /// Keys and order here match the Properties dictionary built for each work item node.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = [
            new NodeProperty ("Id", "Id", NodePropertyTypes.String),
                new NodeProperty ("Title", "Title", NodePropertyTypes.String),
                new NodeProperty ("StartTime", "Start Time", NodePropertyTypes.String)
        ];
    }
}
