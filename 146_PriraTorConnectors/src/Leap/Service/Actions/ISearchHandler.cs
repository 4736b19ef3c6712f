using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    /// <summary>
    /// One search kind of the service-side Search action: its own settings, its search types, the search itself
    /// and the properties of the nodes it returns.
    /// </summary>
    internal interface ISearchHandler<TSettings> where TSettings : SearchSettings
    {
        /// <summary>
        /// Runs after the common settings are loaded, so it can add handler-specific values to the settings passed in.
        /// </summary>
        TSettings LoadAdditionalSettings(IContext context, ISettings action_settings, TSettings existing_settings);

        void AppendSettingDefinitions(IContext context, ISettings search_settings);

        Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);

        /// <summary>
        /// The found nodes and no result on success; no nodes and the failure's result otherwise.
        /// </summary>
        Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, TSettings search_settings, LeapClient client, CancellationToken cancellation_token);

        NodeProperty[] NodeProperties { get; }
    }
}
