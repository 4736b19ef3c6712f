/*
 * Lists employees as searchable leaf nodes. GetSearchTypesAsync offers one Employees type whose
 * Name, Phone, Active, Department and Branch fields accept only equality. Search loads the
 * employees through one client call and, when the query converts to an evaluator, applies it in
 * memory. It then maps each employee to a SearchNode keyed by NetworkId. On a failed call it
 * returns no nodes and a BadRequest result with the client's error message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class SearchEmployees : ISearchHandler
{
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        IEnumerable<FilterOperators> filter_operators = new[] { FilterOperators.Equals };
        SearchType type = new("Employees", "Employees");
        List<SearchField> fields = new List<SearchField>
        {
            new("Name", "Name", filter_operators),

            new("Phone", "Phone", filter_operators),

            new("Active", "Active", filter_operators),

            new("Department", "Department", filter_operators),

            new("Branch", "Branch", filter_operators)
        };

        type.Fields.AddRange(fields);
        IEnumerable<SearchType> types = new[] { type };
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.OK, types));
    }

    public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, AffinityClient client, CancellationToken cancellation_token)
    {
        // The request argument is null, so the client call is not narrowed by the query; narrowing
        // happens after it.
        ClientResult<PaginatedEmployeesList> response = await client.ListEmployeesAsync<BasePaginatedRequest>(null).ConfigureAwait(false);

        SearchExpression? search_expression = SearchAction.QueryConvert(search_query);

        // Checked after the query conversion, so a failed call returns an error whatever the query
        // held.
        if (!response.Success)
        {
            return (null, new SearchNodesResult(StatusCodes.BadRequest, response.ErrorMessage));
        }

        // With no evaluator, all returned employees pass through; Cast restores the Employee type
        // after Where.
        IEnumerable<Employee> employees = search_expression?.Evaluator is not null
                ? response.Value.Items.Where(search_expression.Evaluator).Cast<Employee>()
                : response.Value.Items;

        // NetworkId, which is not itself a property, becomes the Id (empty when null), and Name is
        // used for the display name.
        IEnumerable<SearchNode> nodes = employees.Select(employee => new SearchNode
        {
            Id = employee.NetworkId ?? "",
            IsContainer = false,
            Name = employee.Name,
            HasChildren = false,
            Properties = new Dictionary<string, string?>()
            {
                { "Name", employee.Name },
                { "Phone", employee.Phone },
                { "Active", employee.Active },
                { "Department", employee.Department },
                { "Branch", employee.Branch }
            }
        });

        return (nodes, null);
    }
    /// <summary>
    /// Matches the five Properties keys each node receives, in the same order.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } =
    {
        new("Name", "Name"),
        new("Phone", "Phone"),
        new("Active", "Active"),
        new("Department", "Department"),
        new("Branch", "Branch")
    };
}
