/*
 * Offers one searchable type for listing the custom attribute definitions of a single configured
 * cabinet, filterable by name. AppendSettingDefinitions registers the "RootCabinet" setting.
 * Search reads that setting back through LoadCabinetCustomAttributesSearchSettings, fetches the
 * cabinet's definitions, applies any filter built from the query, and maps each remaining
 * definition to a leaf SearchNode. The node property keys match the entries advertised in
 * NodeProperties.
 */
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.NetDocuments.Service.Actions;

using Connectors.NetDocuments.ApiClients;

/// <summary>
/// Search for <see cref="ApiClients.Models.CustomAttributeDefinition"/> objects.
/// </summary>
internal class SearchCabinetCustomAttributes : ISearchHandler
{
    #region Fields

    /// <summary>
    /// The root Cabinet to search within.
    /// </summary>
    private const string ROOT_CABINET = "RootCabinet";

    #endregion

    #region Methods

    /// <inheritdoc cref="SettingsAppender.AppendSettingDefinitions(ISettings)"/>
    public void AppendSettingDefinitions(ISettings action_settings)
    {
        // Registers the cabinet setting under ROOT_CABINET, the same key
        // LoadCabinetCustomAttributesSearchSettings reads, so both places must use one constant.
        action_settings.AddTextSetting(
            ROOT_CABINET,
            "Root Cabinet",
            "The Cabinet to search for Custom Attributes against");
    }

    /// <summary>
    /// Extracts <see cref="CabinetCustomAttributesSearchSettings" /> from <paramref name="action_settings" />.
    /// </summary>
    /// <param name="action_settings">
    /// The <see cref="ISettings" /> instance to extract settings from.
    /// </param>
    /// <returns>
    /// A <see cref="CabinetCustomAttributesSearchSettings" /> instance containing the
    /// extracted settings from the <see cref="ISettings" /> instance.
    /// </returns>
    private CabinetCustomAttributesSearchSettings LoadCabinetCustomAttributesSearchSettings(ISettings action_settings)
    {
        // Copies the raw setting value without validation; Search rejects a null or empty cabinet
        // afterwards.
        return new CabinetCustomAttributesSearchSettings
        {
            RootCabinet = action_settings[ROOT_CABINET].Value,
        };
    }

    #endregion

    #region Implementation of ISearchHandler

    /// <inheritdoc cref="ISearchHandler.GetSearchTypesAsync(IContext, ISettings,
    /// Authorisation.ClientAuthorisation, ISettings, CancellationToken)" />
    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connection_settings,
        Authorisation.ClientAuthorisation client_authorisation,
        ISettings search_settings,
        CancellationToken cancellation_token)
    {
        // Equals is the only comparison offered for the filterable field.
        var filter_operators = new[]
        {
            FilterOperators.Equals,
        };

        var search_type = new SearchType(
            "CabinetCustomAttributes",
            "Cabinet Custom Attributes",
            null);

        // Name is the only field a query can filter on.
        search_type.Fields.AddRange(new List<SearchField>
        {
            new("Name", "Name", filter_operators),
        });

        // Nothing here is awaited, so the result is wrapped in an already completed task.
        return Task.FromResult(new GetSearchTypesResult(
            StatusCodes.Success,
            new List<SearchType> { search_type }));
    }

    /// <inheritdoc cref="ISearchHandler.Search(IContext, NetDocumentsClient, ISettings,
    /// SearchQuery, CancellationToken)" />
    public async Task<(
            IEnumerable<SearchNode>?,
            SearchNodesResult?)>
        Search(
            IContext context,
            NetDocumentsClient client,
            ISettings action_settings,
            SearchQuery search_query,
            CancellationToken cancellation_token)
    {
        var settings = LoadCabinetCustomAttributesSearchSettings(action_settings);

        // Stops before any API call when no cabinet is configured, and reports InvalidSettings
        // instead of fetching.
        if (string.IsNullOrEmpty(settings.RootCabinet))
        {
            return (
                Nodes: null,
                Failure: new SearchNodesResult(
                    StatusCodes.InvalidSettings,
                    "A valid Cabinet ID is required to perform this operation"));
        }

        // The converted expression may be null, and so may its Evaluator; both cases are handled
        // when filtering below.
        var expression = SearchAction.QueryConvert(search_query);

        var custom_attributes = await client
            .CabinetCustomAttributesGetAsync(settings.RootCabinet, cancellation_token)
            .ConfigureAwait(false);

        // An API failure is turned into a failure result carrying the client's status code and
        // error message, with no nodes.
        if (custom_attributes.Success == false)
        {
            return (
                Nodes: null,
                Failure: new SearchNodesResult(
                    custom_attributes.ToStatusCode(),
                    custom_attributes.ErrorMessage));
        }

        // With no evaluator, every returned definition is kept; otherwise only those the evaluator
        // predicate accepts.
        var results = expression?.Evaluator is null
            ? custom_attributes.Value
            : custom_attributes.Value.Where(expression.Evaluator);

        // This query is lazy: no ToList is called, so the cast and projection run only when the
        // caller enumerates the nodes. Each definition becomes a childless leaf whose Id is the
        // definition Id formatted as a string. Its Properties keys mirror NodeProperties.
        var nodes = results
            .Cast<ApiClients.Models.CustomAttributeDefinition>()
            ?.Select(custom_attribute => new SearchNode
                {
                    Id = $"{custom_attribute.Id}",
                    IsContainer = false,
                    Name = custom_attribute.Name,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>
                    {
                        { "Id", $"{custom_attribute.Id}" },
                        { "Name", custom_attribute.Name },
                        { "Type", custom_attribute.TypeRaw },
                        { "IsRequired", $"{custom_attribute.IsRequired}" },
                        { "UseLookup", $"{custom_attribute.UseLookup}" },
                    },
                }
            );

        // A success is signalled by non-null nodes and a null failure.
        return (Nodes: nodes, Failure: null);
    }

    /// <summary>
    /// The <see cref="NodeProperty" /> definitions that the Source
    /// is advertising are available for a <see cref="SearchNode" />.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } = new[]
    {
        new NodeProperty("Id", "Id"),
        new NodeProperty("Name", "Name"),
        new NodeProperty("Type", "Type"),
        new NodeProperty("IsRequired", "Is Required"),
        new NodeProperty("UseLookup", "Use Lookup"),
    };
    #endregion
}
