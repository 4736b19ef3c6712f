/*
 * Runs searches against Affinity for the connector SDK by pairing a MaxResults setting with an
 * ISearchHandler for one kind of entity. SearchNodesAsync reads the settings, builds a client
 * sized by MaxResults, then lets the handler run the query and supply the node properties. Two
 * static helpers convert the SDK's SearchQuery: one into a typed paginated request whose
 * properties are filled by name, the other into an And or Or expression of statements.
 */
using System.Reflection;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class SearchAction : ISearch
{
    /// <summary>
    /// Key under which the max-results setting is both declared and read back.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;

    private readonly ISearchHandler _searchHandler;

    public SearchAction(Connector connector, ISearchHandler search_handler)
    {
        this._connector = connector;
        this._searchHandler = search_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // Declares an integer-validated text setting whose default is "200".
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Integer, "200");
        return true;
    }

    /// <summary>
    /// The 200 is the fallback value and matches the default declared in SettingDefinitions.
    /// </summary>
    private SearchSettings LoadSearchSettings(ISettings action_settings)
    {
        return new SearchSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };
    }

    /// <summary>
    /// Only And queries produce a request; any other operator returns null, which SearchClients
    /// takes as the cue to list instead of search. A request holds a single SearchMethod, so the
    /// first Contains or StartsWith filter fixes it, and later filters are applied only if they use
    /// that same operator.
    /// </summary>
    public static TRequest QueryConvert<TRequest>(SearchQuery search_query) where TRequest : BaseSearchPaginatedRequest, new()
    {
        if (search_query.Operator == LogicalOperators.And)
        {
            TRequest request = new TRequest();
            bool method_chosen = false;
            bool starts_with_chosen = false;
            bool contains_chosen = false;

            // Maps lowercased property names to their real names so filter field ids match
            // regardless of case; SearchMethod is removed so no filter can overwrite the method
            // chosen below.
            Dictionary<string, string> fields = typeof(TRequest).GetProperties().ToDictionary((PropertyInfo x) => x.Name.ToLowerInvariant(), (PropertyInfo x) => x.Name);
            fields.Remove("searchmethod");

            foreach (SearchFilter filter in search_query.Filters)
            {
                // An exception raised while applying one filter is swallowed, so the remaining
                // filters are still applied.
                try
                {
                    if (!method_chosen)
                    {
                        switch (filter.Operator)
                        {
                            case FilterOperators.Contains:
                                request.SearchMethod = "CONTAINS";
                                contains_chosen = true;
                                method_chosen = true;
                                break;
                            case FilterOperators.StartsWith:
                                request.SearchMethod = "STARTSWITH";
                                starts_with_chosen = true;
                                method_chosen = true;
                                break;
                        }
                    }

                    // Example: the filters Equals on Name, Contains on ClientName and StartsWith
                    // on Contact give SearchMethod CONTAINS and set only ClientName. The Equals
                    // filter never matches, and StartsWith no longer matches once CONTAINS is
                    // chosen. Field ids with no matching property are dropped.
                    if (filter.Operator == FilterOperators.Contains && contains_chosen || filter.Operator == FilterOperators.StartsWith && starts_with_chosen)
                    {
                        if (fields.TryGetValue(filter.FieldId.ToLowerInvariant(), out string key))
                        {
                            CommonFunctions.SetQueryValue(request, key, filter.Value);
                        }
                    }
                }
                catch
                {
                }
            }

            // If no filter used Contains or StartsWith, the result is a non-null request with no
            // method and no values set.
            return request;
        }

        return null;
    }

    /// <summary>
    /// Builds a statement from every filter whatever its operator; Or gives an OrSearchExpression
    /// and any other logical operator gives an AndSearchExpression.
    /// </summary>
    public static SearchExpression QueryConvert(SearchQuery search_query)
    {

        SearchStatement ConvertFilter(SearchFilter filter)
        {
            return new SearchStatement(filter.FieldId, ConvertFilterOperator(filter.Operator), filter.Value);
        }

        // Equals, StartsWith and EndsWith map to their counterparts; every other filter operator
        // becomes Contains.
        SearchOperatorTypes ConvertFilterOperator(FilterOperators filter_operator)
        {
            return filter_operator == FilterOperators.Equals ? SearchOperatorTypes.Equals :
                filter_operator == FilterOperators.StartsWith ? SearchOperatorTypes.StartsWith :
                filter_operator == FilterOperators.EndsWith ? SearchOperatorTypes.EndsWith :
                SearchOperatorTypes.Contains;
        }

        var statements = search_query.Filters.Select(ConvertFilter).ToArray();
        var search_operator = search_query.Operator;

        if (search_operator == LogicalOperators.Or)
        {
            return new OrSearchExpression(statements);
        }

        return new AndSearchExpression(statements);
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        return this._searchHandler.GetSearchTypesAsync(context, connection_settings, client_authorisation, search_settings, cancellation_token);
    }

    public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings actions_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            SearchSettings search_settings = LoadSearchSettings(actions_settings);

            StatusCodes status_code = this._connector.CreateClient(context, connection_settings, out var client, out var error_message, search_settings.MaxResults);
            if (status_code != StatusCodes.Success)
            {
                return new SearchNodesResult(status_code, error_message);
            }

            IEnumerable<SearchNode> nodes;
            // A non-null error from the handler takes precedence over any nodes it returned.
            SearchNodesResult error;
            (nodes, error) = await _searchHandler.Search(search_query, search_settings, client, cancellation_token);
            if (error != null)
            {
                return error;
            }

            return new SearchNodesResult(StatusCodes.Success, _searchHandler.NodeProperties, nodes);
        }
        catch (ApiException ex)
        {
            // An ApiException keeps its mapped status code, while any other exception reports a
            // plain Error; both are logged as warnings first.
            context.Logger.LogWarning((Exception?)ex, ex.ToString());
            return new SearchNodesResult(ex.GetServiceStatusCode(), ex.Message);
        }
        catch (Exception ex2)
        {
            context.Logger.LogWarning(ex2, ex2.ToString());
            return new SearchNodesResult(StatusCodes.Error, ex2.Message);
        }
    }
}
