/*
 * Runs the connector's search action by creating a REST client from the connection settings and
 * handing the real work to the injected ISearchHandler. SettingDefinitions registers a MaxResults
 * limit and then the handler's own settings in one collection. GetSearchTypesAsync and
 * SearchNodesAsync read that limit back and pass it to CreateClient. When the client is OK, they
 * build a per-call read-through property cache over an in-memory one and delegate to the handler.
 * SearchNodesAsync also turns thrown errors into failed results.
 */
using System.Text;
using PriraTor.Connectors.iManageWork.Client.Extensions;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

using ISearch = PriraTor.WebApps.Connectors.Sdk.Actions.ISearch;

namespace PriraTor.Connectors.iManageWork.Actions;

internal class SearchAction(Connector connector, ISearchHandler search_handler) : ISearch
{
    /// <summary>
    /// Key under which SettingDefinitions registers the limit and LoadSearchSettings reads it back,
    /// so both must use this same string.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // The "200" default matches the 200 fallback argument given to ValueAsInt32 in
        // LoadSearchSettings.
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return",
            TextBoxValidations.NumbersOnly, defaultValue: "200");

        // Handler settings go into the same collection after MaxResults, so the handler later
        // reads its own keys from the settings object passed on to it.
        search_handler.AppendSettingDefinitions(search_settings);
        return true;
    }

    private SearchSettings LoadSearchSettings(ISettings action_settings)
    {
        return new SearchSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
        };
    }

    /// <summary>
    /// Matching ignores case by upper-casing the input, so "docNumber" becomes "DOCNUMBER" and maps
    /// to DocumentNumber; any unrecognised name falls back to Description, and field must not be
    /// null.
    /// </summary>
    public static ProfileSearchFields GetProfileSearchField(string field)
    {
        return field.ToUpper() switch
        {
            "NAME" => ProfileSearchFields.Name,
            "DESCRIPTION" => ProfileSearchFields.Description,
            "CUSTOMPROPERTY1" => ProfileSearchFields.CustomProperty1,
            "CUSTOMPROPERTY2" => ProfileSearchFields.CustomProperty2,
            "DOCNUMBER" => ProfileSearchFields.DocumentNumber,
            "OBJECTID" => ProfileSearchFields.ObjectId,
            _ => ProfileSearchFields.Description,
        };
    }

    /// <summary>
    /// Shorthand that never wraps Is values in quotes.
    /// </summary>
    public static string ApplyOperators(FilterOperators filter, string exp) => ApplyOperators(filter, exp, false);

    /// <summary>
    /// With exp "smith": IsLike gives "*smith*", Starts gives "smith*" and Ends gives "*smith"; Is
    /// gives "smith", or "\"smith\"" in double quotes when exact_phrase_match is true; any other
    /// operator returns exp unchanged.
    /// </summary>
    public static string ApplyOperators(FilterOperators filter, string exp, bool exact_phrase_match)
    {
        switch (filter)
        {
            case FilterOperators.IsLike:
                return "*" + exp + "*";
            case FilterOperators.Starts:
                return exp + "*";
            case FilterOperators.Ends:
                return "*" + exp;
            case FilterOperators.Is:
                var value = new StringBuilder(exp);
                if (exact_phrase_match)
                {
                    value.Insert(0, '\"');
                    value.Append('\"');
                }
                return value.ToString();
            default:
                return exp;
        }
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context,
        ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings,
        CancellationToken cancellation_token)
    {
        // The limit is loaded first because CreateClient takes it as an argument.
        SearchSettings settings = LoadSearchSettings(search_settings);

        StatusCodes status = connector.CreateClient(context, connection_settings,
            client_authorisation, out IRestClient client, out string error_message,
            settings.MaxResults);

        if (status != StatusCodes.OK)
        {
            return new GetSearchTypesResult(status, error_message);
        }

        ConnectionInfo connection_info = client.GetConnectionInfo();
        var in_memory_database_property_cache = new InMemoryDatabasePropertyCache(connection_info);
        var read_through_database_property_cache = new ReadThroughDatabasePropertyCache(context.Logger,
            client, in_memory_database_property_cache);
        // Exceptions from client creation or the handler are not caught here and reach the caller,
        // unlike in SearchNodesAsync.
        GetSearchTypesResult result = await search_handler.GetSearchTypesAsync(context, read_through_database_property_cache,
            search_settings, cancellation_token).ConfigureAwait(continueOnCapturedContext: false);
        return result;
    }

    public async Task<SearchNodesResult> SearchNodesAsync(IContext context,
        ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings,
        SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            SearchSettings settings = LoadSearchSettings(search_settings);

            StatusCodes status = connector.CreateClient(context, connection_settings,
                client_authorisation, out IRestClient client, out string error_message,
                settings.MaxResults);

            if (status != StatusCodes.OK)
            {
                return new SearchNodesResult(status, error_message);
            }

            (IEnumerable<SearchNode> search_nodes, SearchNodesResult search_nodes_result) = await search_handler.Search(
                context, client, search_settings, settings.MaxResults, search_query, cancellation_token).ConfigureAwait(continueOnCapturedContext: false);

            // A non-null result means the handler refused the query, for example a custom
            // attribute number of zero or less; it is returned as is and the nodes are dropped.
            if (search_nodes_result != null)
            {
                return search_nodes_result;
            }

            // The property cache is built only after a successful search, and only so the handler
            // can describe the display columns.
            ConnectionInfo connection_info = client.GetConnectionInfo();
            var in_memory_database_property_cache = new InMemoryDatabasePropertyCache(connection_info);
            var read_through_database_property_cache = new ReadThroughDatabasePropertyCache(context.Logger,
                client, in_memory_database_property_cache);

            IEnumerable<NodeProperty> node_properties = await search_handler.GetDisplayPropertiesAsync(read_through_database_property_cache, cancellation_token)
                .ConfigureAwait(continueOnCapturedContext: false);

            return new SearchNodesResult(StatusCodes.OK, node_properties, search_nodes);
        }
        catch (ApiException ex)
        {
            // ApiException has to stay ahead of the general catch; its status comes from
            // GetServiceStatusCode, while any other failure becomes BAD_REQUEST. Both are logged
            // as warnings and returned rather than rethrown.
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(status_code: ex.GetServiceStatusCode(), error_message: ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(status_code: StatusCodes.BAD_REQUEST, error_message: ex.Message);
        }
    }
}
