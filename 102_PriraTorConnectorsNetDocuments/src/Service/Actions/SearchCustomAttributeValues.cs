/*
 * Offers one searchable type for listing the values of one custom attribute in a configured
 * repository, optionally restricted to a parent key and filterable by description or key.
 * AppendSettingDefinitions registers three text settings. Search reads them back through
 * LoadCustomAttributeValuesSearchSettings and requires a repository and an attribute. It fetches
 * the values, applies any filter built from the query, and maps each value to a leaf SearchNode
 * keyed by the value's key.
 */
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.NetDocuments.Service.Actions;

using Connectors.NetDocuments.ApiClients;

/// <summary>
/// Search for <see cref="ApiClients.Models.CustomAttribute"/> objects.
/// </summary>
internal class SearchCustomAttributeValues : ISearchHandler
{
    #region Fields

    /// <summary>
    /// The root repository to search within.
    /// </summary>
    private const string ROOT_REPOSITORY = "RootRepository";

    /// <summary>
    /// The attribute to search for values.
    /// </summary>
    private const string ATTRIBUTE = "Attribute";

    /// <summary>
    /// The parent key to restrict search results by.
    /// </summary>
    private const string PARENT_KEY = "ParentKey";
    #endregion

    #region Methods

    /// <inheritdoc cref="SettingsAppender.AppendSettingDefinitions(ISettings)"/>
    public void AppendSettingDefinitions(ISettings action_settings)
    {
        // The three keys registered here are the same constants
        // LoadCustomAttributeValuesSearchSettings reads, so adding a setting means changing both
        // methods.
        action_settings.AddTextSetting(
            ROOT_REPOSITORY,
            "Repository",
            "The Repository to search for Custom Attributes");

        action_settings.AddTextSetting(
            ATTRIBUTE,
            ATTRIBUTE,
            "The Custom Attribute to search for values.");

        action_settings.AddTextSetting(
            PARENT_KEY,
            "Parent Key",
            "The Parent Attribute search for values under.");
    }

    /// <inheritdoc cref="ISearchHandler.GetSearchTypesAsync(IContext, ISettings, Authorisation.ClientAuthorisation,
    /// ISettings, CancellationToken)" />
    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connection_settings,
        Authorisation.ClientAuthorisation client_authorisation,
        ISettings search_settings,
        CancellationToken cancellation_token)
    {
        // Equals is the only comparison offered for each filterable field.
        var filter_operators = new[]
        {
            FilterOperators.Equals,
        };

        var search_type = new SearchType(
            "CustomAttributeValues",
            "Custom Attributes Values",
            null);

        // Description and Key are the two fields a query can filter on, and they match the
        // property keys set on each result node.
        search_type.Fields.AddRange(new List<SearchField>
        {
            new("Description", "Description", filter_operators),
            new("Key", "Key", filter_operators),
        });

        // Nothing is awaited, so the result is returned as an already completed task.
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
        var settings = LoadCustomAttributeValuesSearchSettings(action_settings);

        // The repository and attribute are checked in turn, and the first missing one returns
        // InvalidSettings before any API call. ParentKey is not checked, so an empty or null value
        // is passed through unchanged.
        if (string.IsNullOrEmpty(settings.RootRepository))
        {
            return (
                Nodes: null,
                Failure: new SearchNodesResult(
                    StatusCodes.InvalidSettings,
                    "A valid Repository ID is required to perform this operation"));
        }

        if (string.IsNullOrEmpty(settings.Attribute))
        {
            return (
                Nodes: null,
                Failure: new SearchNodesResult(
                    StatusCodes.InvalidSettings,
                    "A valid Attribute ID is required to perform this operation"));
        }

        // The expression, or its Evaluator, may be null; the filtering step below treats either as
        // "keep everything".
        var expression = SearchAction.QueryConvert(search_query);

        // Passes the repository, attribute and parent key, with null for the fourth argument.
        var custom_attribute_values = await client
            .RepositoryGetAttributesValuesAsync(
                settings.RootRepository,
                settings.Attribute,
                settings.ParentKey,
                null,
                cancellation_token)
            .ConfigureAwait(false);

        // An API failure becomes a failure result with the client's status code and message, and
        // no nodes.
        if (custom_attribute_values.Success == false)
        {
            return (
                Nodes: null,
                Failure: new SearchNodesResult(
                    custom_attribute_values.ToStatusCode(),
                    custom_attribute_values.ErrorMessage));
        }

        // With no evaluator, all fetched values are kept; otherwise only values the evaluator
        // predicate accepts.
        var results = expression?.Evaluator is null
            ? custom_attribute_values.Value
            : custom_attribute_values.Value.Where(expression.Evaluator);

        // A null Key becomes an empty string in both the node Id and the "Key" property, so the
        // dictionary never holds a null Key. ToList materializes the nodes here, so any cast error
        // surfaces inside Search rather than when the caller enumerates.
        var nodes = results
            .Cast<ApiClients.Models.CustomAttribute>()
            ?.Select(custom_attribute_value => new SearchNode
                {
                    Id = custom_attribute_value.Key ?? "",
                    IsContainer = false,
                    Name = custom_attribute_value.Description,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>
                    {
                        { "Key", custom_attribute_value.Key ?? "" },
                        { "Description", custom_attribute_value.Description },
                    },
                }
            ).ToList();

        // Success is signalled by a non-null node list and a null failure.
        return (Nodes: nodes, Failure: null);
    }

    /// <summary>
    /// Extracts <see cref="CustomAttributeValuesSearchSettings" /> from <paramref name="action_settings" />.
    /// </summary>
    /// <param name="action_settings">
    /// The <see cref="ISettings" /> instance to extract settings from.
    /// </param>
    /// <returns>
    /// A <see cref="CustomAttributeValuesSearchSettings" /> instance containing the
    /// extracted settings from the <see cref="ISettings" /> instance.
    /// </returns>
    private CustomAttributeValuesSearchSettings LoadCustomAttributeValuesSearchSettings(ISettings action_settings)
    {
        // Copies the three raw values without validation; Search decides which ones are required.
        return new CustomAttributeValuesSearchSettings
        {
            RootRepository = action_settings[ROOT_REPOSITORY].Value,
            Attribute = action_settings[ATTRIBUTE].Value,
            ParentKey = action_settings[PARENT_KEY].Value,
        };
    }

    #endregion

    #region Implementation of ISearchHandler

    /// <summary>
    /// The <see cref="NodeProperty" /> definitions that the Source
    /// is advertising are available for a <see cref="SearchNode" />.
    /// </summary>
    public NodeProperty[] NodeProperties { get; } = new[]
    {
        new NodeProperty("Key", "Key"),
        new NodeProperty("Description", "Description"),
    };

    #endregion
}
