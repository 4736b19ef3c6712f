/*
 * Runs a search action that is generic over its settings type and leaves the query itself to an
 * injected search handler. It adds a Max Results setting next to the handler's own settings and
 * loads that limit into a new TSettings, which the handler may extend. It then builds a client
 * with the limit and asks the handler for nodes. Search types come straight from the handler.
 */
namespace PriraTor.Connectors.Leap.Service.Actions;

using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Core.Settings;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.SettingBuilders;

using static PriraTor.Connectors.Sdk.Service.TextBoxValidations;


internal class Search<TSettings>
    : ISearch where TSettings : SearchSettings, new()
{
    /// <summary>
    /// Key shared by the setting definition and the loading step, so both read and write the same
    /// entry.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;
    private readonly ISearchHandler<TSettings> _searchHandler;

    public Search(Connector connector,  ISearchHandler<TSettings> search_handler)
    {
        _connector = connector;
        _searchHandler = search_handler;
    }


    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // The text box is validated as numeric and offered with 200 as its default, the same
        // number used as the fallback when loading.
        search_settings.AddTextSetting(
            MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return",
            Numeric, "200");

        _searchHandler.AppendSettingDefinitions(context, search_settings);
        return true;
    }


    private TSettings LoadSearchSettings(IContext context, ISettings action_settings)
    {
        var search_settings = new TSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };

        // The handler receives the partly filled settings, and whatever it returns is what the
        // search uses.
        return _searchHandler.LoadAdditionalSettings(context, action_settings, search_settings);
    }


    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings action_settings,
        CancellationToken cancellation_token)
    {
        return _searchHandler.GetSearchTypesAsync(context, connection_settings, client_authorisation, action_settings, cancellation_token);
    }


    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings action_settings,
        SearchQuery search_query,
        string parent_id,
        CancellationToken cancellation_token)
    {
        try
        {
            var search_settings = LoadSearchSettings(context, action_settings);

            var create_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error, search_settings.MaxResults);
            if (create_result != StatusCodes.OK)
                return new SearchNodesResult(create_result, error);

            var (nodes, search_result) = await _searchHandler.Search(search_query, search_settings, client, cancellation_token);

            // A non-null result from the handler is returned as it is, letting the handler report
            // its own status. A null one means the nodes are wrapped with OK and the handler's
            // node properties.
            return search_result ?? new SearchNodesResult(StatusCodes.OK, _searchHandler.NodeProperties, nodes);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.INTERNAL_SERVER_ERROR, ex.Message);
        }
    }
}
