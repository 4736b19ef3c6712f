/*
 * Exposes contract search to the connector SDK. It declares one "Contract" search type with its
 * fields, and it combines a stored filter-expression setting with the user's search query into a
 * single VelviNix filter. That filter is run through the financials client, and the returned
 * contracts are shaped into search nodes and their property columns. Two tables drive the class:
 * the search-field definitions feed both the advertised search type and the query conversion, and
 * the node-property mappings feed both the column list and each node's values. The setting
 * registered by AddSettingsDefinitions is read back in LoadSearchParams under the same key.
 */
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using Microsoft.Extensions.Logging;
using System.Globalization;
using VelviNix.FinancialsApis;
using FilterExpression = VelviNix.FinancialsApis.Search.ISearchElement<VelviNix.FinancialsApis.Search.SearchFields.ContractSearchFields>;
using SearchField = VelviNix.FinancialsApis.Search.SearchFields.ContractSearchFields;
using SearchParser = PriraTor.WebApps.Connectors.Search.Parsing.SearchParser;

namespace PriraTor.Connectors.VelviNix.Financials.Actions;

/// <summary>
/// Implements the SDK search handler for contract records, with ContractSearchFields as the filter
/// field type and IContractDetails as the result item type.
/// </summary>
internal class SearchContracts : ISearchHandler<SearchField, IContractDetails>
{
    /// <summary>
    /// One display column. Id is matched by MakeSearchNodeProperties and used as the key in each
    /// node's Properties, and ValueGetter renders a contract's value as text.
    /// </summary>
    private record NodePropertyMapping(string Id, string DisplayName, NodePropertyTypes Type, Func<IContractDetails, string> ValueGetter);

    /// <summary>
    /// The key is the string "FilterExpression", used both where the setting is registered and
    /// where it is read, so the two stay in step.
    /// </summary>
    private const string FilterExpression = nameof(FilterExpression);

    /// <summary>
    /// Fields a user may filter on. The same list is advertised in GetSearchTypesAsync and passed
    /// to SearchQueryConverter, so a field missing here can be neither offered nor converted.
    /// Amount fields allow equality only, and text fields allow the four text operators.
    /// </summary>
    private readonly IReadOnlyList<SearchFieldDefinition<SearchField>> _searchFieldDefinitions = new[]
    {
        new SearchFieldDefinition<SearchField>(
            Id: "AmountExclusive",
            DisplayName: "Amount Exclusive",
            Operators: SearchFieldOperators.EqualsOnly,
            Value: SearchField.AmountExclusive),

        new SearchFieldDefinition<SearchField>(
            Id: "AmountInclusive",
            DisplayName: "Amount Inclusive",
            Operators: SearchFieldOperators.EqualsOnly,
            Value: SearchField.AmountInclusive),

        new SearchFieldDefinition<SearchField>(
            Id: "ContractNumber",
            DisplayName: "Contract Number",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.ContractNumber),

        new SearchFieldDefinition<SearchField>(
            Id: "ContractSystem",
            DisplayName: "Contract System",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.ContractSystem),

        new SearchFieldDefinition<SearchField>(
            Id: "Description",
            DisplayName: "Description",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.Description),

        new SearchFieldDefinition<SearchField>(
            Id: "Narration",
            DisplayName: "Narration",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.Narration),

        new SearchFieldDefinition<SearchField>(
            Id: "StatusCode",
            DisplayName: "Status Code",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.StatusCode),

        new SearchFieldDefinition<SearchField>(
            Id: "StatusDescription",
            DisplayName: "Status Description",
            Operators: SearchFieldOperators.TextOperators,
            Value: SearchField.StatusDescription),
    };

    /// <summary>
    /// Columns a result node carries. Ids must stay unique, because MapSearchNode builds a
    /// dictionary keyed by Id and ToDictionary throws on a repeated key. Amounts use the invariant
    /// culture, so 1234.5 is rendered as "1234.5" whatever the server locale.
    /// </summary>
    private IReadOnlyList<NodePropertyMapping> _nodePropertyMappings = new[]
    {
        new NodePropertyMapping(
            Id: "AmountExclusive",
            DisplayName: "Amount Exclusive",
            Type: NodePropertyTypes.Decimal,
            ValueGetter: (contract) => contract.AmountExclusive.ToString(CultureInfo.InvariantCulture)),

        new NodePropertyMapping(
            Id: "AmountInclusive",
            DisplayName: "Amount Inclusive",
            Type: NodePropertyTypes.Decimal,
            ValueGetter: (contract) => contract.AmountInclusive.ToString(CultureInfo.InvariantCulture)),

        new NodePropertyMapping(
            Id: "ContractNumber",
            DisplayName: "Contract Number",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.ContractNumber),

        new NodePropertyMapping(
            Id: "ContractSystem",
            DisplayName: "Contract System",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.ContractSystem),

        new NodePropertyMapping(
            Id: "Description",
            DisplayName: "Description",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.Description),

        new NodePropertyMapping(
            Id: "Naration",
            DisplayName: "Naration",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.Narration),

        new NodePropertyMapping(
            Id: "StatusCode",
            DisplayName: "Status Code",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.StatusCode),

        new NodePropertyMapping(
            Id: "StatusDescription",
            DisplayName: "Status Description",
            Type: NodePropertyTypes.String,
            ValueGetter: (contract) => contract.StatusDescription),
    };

    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(
            name: FilterExpression,
            displayName: "Filter Expression",
            description: "The filter expression to use for the search");
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        LocalisationHelper localisation,
        CancellationToken cancellationToken)
    {
        // Only one search type is returned, and its fields are copied from _searchFieldDefinitions
        // in list order.
        var search_type = new SearchType(
            Id: "Contract",
            DisplayName: "Contract");

        foreach (var field in _searchFieldDefinitions)
        {
            search_type.Fields.Add(new PriraTor.WebApps.Connectors.Sdk.Actions.Search.SearchField(
                Id: field.Id,
                DisplayName: field.DisplayName,
                Operators: field.Operators,
                DefaultValue: field.DefaultValue));
        }

        // Nothing here awaits, so the result is wrapped in an already completed task.
        return Task.FromResult(
            new GetSearchTypesResult(
                StatusCodes.Success,
                new[] { search_type }));
    }

    public FilterExpression? LoadSearchParams(
        ISettings settings,
        LocalisationHelper localisation,
        SearchQuery search_query)
    {
        // Collects up to two filters, one parsed from the setting and one built from the query;
        // either may be absent.
        var search_items = new List<FilterExpression>();

        var filter_expression = settings[FilterExpression].Value ?? null;
        // An empty or unset setting adds nothing. Otherwise the text is parsed into a tree, and
        // that tree is mapped onto contract search fields.
        if (!string.IsNullOrEmpty(filter_expression))
        {
            var search_element_mapper = new SearchElementMapper<SearchField>(new ContractSearchElementFieldMapper());
            var parse_tree = new SearchParser().Parse(filter_expression);
            search_items.Add(search_element_mapper.Map(parse_tree));
        }

        // Converts the user's query using only the fields defined above. A null result means the
        // query added no condition.
        var built_expression = SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);
        if (built_expression != null)
        {
            search_items.Add(built_expression);
        }

        // Both filters are joined with And, so a contract must satisfy the setting's expression
        // and the user's query together.
        return SearchBuilder.Reduce(global::VelviNix.FinancialsApis.LogicalOperators.And, search_items.ToArray());
    }

    public global::VelviNix.FinancialsApis.RequestOptions LoadRequestOptions(ISettings setting)
    {
        return new global::VelviNix.FinancialsApis.RequestOptions();
    }

    public global::VelviNix.FinancialsApis.IApiCollection<IContractDetails> ExecuteSearchAsync(
        IContext context,
        global::VelviNix.FinancialsApis.IFinancialsClient client,
        FilterExpression search_expression,
        global::VelviNix.FinancialsApis.RequestOptions request_options)
    {
        context.Logger.LogInformation("Searching Contract list");

        // The client's collection is returned as is, without being awaited or enumerated here.
        return client.SearchContractListAsync(search_expression, request_options);
    }

    public IEnumerable<NodeProperty> MakeSearchNodeProperties(
        IEnumerable<string> display_fields,
        LocalisationHelper localisation)
    {
        // With no requested fields, every mapping Id is used, in table order.
        if (!display_fields.Any())
        {
            display_fields = _nodePropertyMappings
                .Select(x => x.Id)
                .ToArray();
        }

        foreach (var display_field in display_fields)
        {
            // Matching ignores case, so "statuscode" finds StatusCode. A name with no mapping is
            // dropped rather than raising an error.
            var mapping = _nodePropertyMappings
                .FirstOrDefault(x => x.Id.Equals(display_field, StringComparison.CurrentCultureIgnoreCase));

            if (mapping != null)
            {
                yield return new NodeProperty(mapping.Id, mapping.DisplayName, mapping.Type);
            }
        }
    }

    public IEnumerable<ISearchNode> MakeSearchNodes(
        IEnumerable<IContractDetails> items,
        IEnumerable<NodeProperty> properties)
    {
        // Nodes are produced lazily, one per contract, as the caller enumerates the result.
        foreach (var item in items)
        {
            yield return MapSearchNode(item);
        }
    }

    private SearchNode MapSearchNode(IContractDetails contract)
    {
        // The contract number becomes the node Id and the description its name. Properties holds a
        // text value for every mapping, keyed by mapping Id.
        var search_node = new SearchNode()
        {
            Id = contract.ContractNumber,
            Name = contract.Description,
            Properties =
                _nodePropertyMappings.ToDictionary(x => x.Id, x => x.ValueGetter(contract))
        };

        return search_node;
    }
}
