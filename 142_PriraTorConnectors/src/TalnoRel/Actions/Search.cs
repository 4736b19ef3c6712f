/*
 * Runs a generic search action. It declares three text settings and advertises one search type
 * whose fields come from the search handler, each offering Equals and Contains filters. A search
 * turns the populated filters into a query expression and packs it with the settings into
 * SearchOptions. It then asks the handler for results and turns each result into a node whose name
 * and properties are read through the handler's field extractor. The client created for each
 * search is disposed in a finally block, and any exception becomes a Failed result carrying its
 * message.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal class Search<TSearchResult> : ISearch
    where TSearchResult : class, IModel, new()
{
    /// <summary>
    /// Each key equals its own name through nameof, so SettingDefinitions and LoadSearchParams look
    /// up the same setting.
    /// </summary>
    private const string OutputFormat = nameof(OutputFormat);
    private const string SortExpression = nameof(SortExpression);
    private const string ResultsLimit = nameof(ResultsLimit);

    private Connector Connector { get; }

    private ISearchHandler<TSearchResult> SearchHandler { get; }

    public Search(Connector connector, ISearchHandler<TSearchResult> searchHandler)
    {
        Connector = connector ?? throw new ArgumentNullException(nameof(connector));
        SearchHandler = searchHandler ?? throw new ArgumentNullException(nameof(searchHandler));
    }

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
    {
        settingDefinitions.AddTextSetting(
            OutputFormat,
            "Format",
            "Output format",
            TextBoxValidations.None);

        settingDefinitions.AddTextSetting(
            SortExpression,
            "Sort Expression",
            "The expression to sort the return results by",
            TextBoxValidations.None);

        // Validated as a non-negative int with default "0"; SearchNodesAsync trims only when the
        // value is above 0, so 0 returns every result.
        settingDefinitions.AddTextSetting(
            ResultsLimit,
            "Results Limit",
            "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.",
            TextBoxValidations.NonNegativeInt,
            "0");

        return true;
    }

    private SearchOptions LoadSearchParams(IContext context, ISettings searchSettings, string queryExpression = "")
    {
        // Splitting "Name,,Id" gives ["Name","Id"] because empty entries are dropped; a null
        // setting value leaves DisplayFields null, which MakeSearchNodeProperties treats as all
        // fields. A null queryExpression becomes an empty string.
        return new SearchOptions
        {
            DisplayFields = searchSettings[OutputFormat].Value?.Split(
                new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                .ToArray(),
            QueryExpression = queryExpression ?? string.Empty,
            SortExpression = searchSettings[SortExpression].Value,
            ResultsLimit = searchSettings[ResultsLimit].ValueAsInt32(0),
        };
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings searchSettings,
        CancellationToken cancellationToken)
    {
        // Every field gets both operators, matching the two cases MapSearchOperatorAndValue
        // handles.
        var filters = new[] { FilterOperators.Equals, FilterOperators.Contains };

        var searchFields = SearchHandler.GetModelFields()
            .Select(mf => new SearchField(mf.Item1, mf.Item2, filters))
            .ToArray();

        var searchTypes = new[]
        {
            new SearchType(
                SearchHandler.SearchType.Item1,
                SearchHandler.SearchType.Item2,
                searchFields)
        };

        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, searchTypes));
    }

    private (string, string) MapSearchOperatorAndValue(FilterOperators filterOperator, string filterValue)
    {
        // Contains with "ab" yields ("like", "%ab%"). Any other operator throws, and the outer
        // catch in SearchNodesAsync turns that into a Failed result.
        return filterOperator switch
        {
            FilterOperators.Equals => ("eq", filterValue),
            FilterOperators.Contains => ("like", $"%{filterValue}%"),
            _ => throw new Exception("Unsupported search operator"),
        };
    }

    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation,
        ISettings searchSettings,
        SearchQuery searchQuery,
        string parentId,
        CancellationToken cancellationToken)
    {
        PrimeClient client = null;
        try
        {
            client = Connector.CreatePrimeClient(context, connectionSettings);

            // Prepare query expression
            string queryExpression = null;

            bool isPopulatedSearchFilter(SearchFilter searchFilter) => !string.IsNullOrEmpty(searchFilter.Value);

            // A null query, null filters or filters whose values are all empty leave
            // queryExpression null, so the search runs unfiltered.
            if (searchQuery?.Filters?.Any(isPopulatedSearchFilter) == true)
            {
                // OData spec for filters:
                // http://docs.oasis-open.org/odata/odata/v4.01/odata-v4.01-part2-url-conventions.html#sec_SystemQueryOptionfilter
                var filters = searchQuery.Filters
                    .Where(filter => !string.IsNullOrEmpty(filter.Value))
                    .Select(filter =>
                    {
                        string fieldName = SearchHandler.ConvertModelFieldToSearch(filter.FieldId);
                        (string searchOperator, string searchVal) = MapSearchOperatorAndValue(filter.Operator, filter.Value);
                        string quotedVal = EscapeStringLiteral(searchVal);

                        // If the handler maps a field to Name, a Contains filter on O'Neil gives
                        // 'Name'.like('%O''Neil%').
                        return $"'{fieldName}'.{searchOperator}('{quotedVal}')";
                    });

                // The filter terms are built lazily and only evaluated here by string.Join, so
                // mapping exceptions surface at this point. Two terms a and b become "a,b" for And
                // and "a|b" for Or.
                queryExpression = searchQuery.Operator switch
                {
                    LogicalOperators.And => string.Join(",", filters),
                    LogicalOperators.Or => string.Join("|", filters),
                    _ => throw new Exception("Unknown logical operator"),
                };
            }

            var searchParams = LoadSearchParams(context, searchSettings, queryExpression);

            IReadOnlyList<TSearchResult> selectedItems;
            // Handler failures are logged and returned as Failed before any node is built; the
            // finally block still disposes the client.
            try
            {
                // The whole async stream is materialized before ResultsLimit is applied, so the
                // limit only trims what is returned.
                var searchResults = await SearchHandler.ExecuteSearchAsync(context, client, searchParams, cancellationToken)
                    .ToListAsync(cancellationToken)
                    .ConfigureAwait(false);

                selectedItems = searchResults;
                context.Logger.LogInformation($"{selectedItems.Count} results found");
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new SearchNodesResult(StatusCodes.Failed, e.Message);
            }

            // An empty result is still a Success, but with no property definitions.
            if (!selectedItems.Any())
            {
                context.Logger.LogInformation("No items to return");
                return new SearchNodesResult(StatusCodes.Success, Enumerable.Empty<ISearchNode>());
            }

            var properties = MakeSearchNodeProperties(searchParams.DisplayFields);
            var nodes = MakeSearchNodes(selectedItems, properties);

            if (searchParams.ResultsLimit > 0)
            {
                // With 25 items and a limit of 10, count is 10; with 5 items and a limit of 10,
                // count is 5.
                var count = Math.Min(selectedItems.Count, searchParams.ResultsLimit);
                context.Logger.LogInformation($"Returning {count} items");
                return new SearchNodesResult(StatusCodes.Success, properties, nodes.Take(count));
            }

            context.Logger.LogInformation("Returning all items");
            return new SearchNodesResult(
                StatusCodes.Success,
                properties,
                nodes);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.Failed, ex.Message);
        }
        finally
        {
            // Runs on every return path, including the early ones; client is null only if
            // CreatePrimeClient threw.
            client?.Dispose();
        }
    }

    /// <summary>
    /// Doubles single quotes so a value cannot end the quoted literal early; null becomes an empty
    /// string.
    /// </summary>
    private static string EscapeStringLiteral(string value)
        => value?.Replace("'", "''") ?? string.Empty;

    /// <summary>
    /// Every node value, name included, goes through the same GetMemberValue formatting.
    /// </summary>
    private string ExtractProperty(TSearchResult model, string fieldId)
        => GetMemberValue(SearchHandler.FieldExtractor.GetFieldValue(model, fieldId));

    private IReadOnlyList<ISearchNode> MakeSearchNodes(
        IReadOnlyList<TSearchResult> selectedItems,
        IReadOnlyList<NodeProperty> properties)
    {
        var nodes = selectedItems.Select
            (item =>
            {
                // Id comes straight from the model, while Name is read through the handler's
                // designated name field.
                var node = new SearchNode
                {
                    Id = item.Id,
                    Name = ExtractProperty(item, SearchHandler.NameFieldId),
                };

                // ToDictionary throws on duplicate property ids, which the outer catch reports as
                // Failed.
                node.Properties = properties?.ToDictionary(
                    x => x.Id,
                    x => ExtractProperty(item, x.Id));

                return node;
            }).ToArray();

        return nodes;
    }

    private IReadOnlyList<NodeProperty> MakeSearchNodeProperties(IReadOnlyList<string> displayFields)
    {
        var allFields = SearchHandler.GetModelFields();
        // Display fields match Item1 exactly; the result keeps the model's field order, not the
        // order typed in the setting. If nothing matches, nodes are returned with no properties.
        var fields = (displayFields is null) || (!displayFields.Any())
            ? allFields
            : allFields.Where(x => displayFields.Contains(x.Item1)).ToArray();

        var properties = fields.Select(x => new NodeProperty(x.Item1, x.Item2, NodePropertyTypes.Standard)).ToList();
        return properties;
    }

    private string GetMemberValue(object memberValue)
    {
#pragma warning disable S1121
        // Booleans render as "True"/"False" and DateTime values as "yyyy-MM-dd HH:mm:ss". Because
        // "HH" is a 24-hour clock, 14:05 shows as 14:05. Null renders as an empty string.
        var retVal = memberValue switch
        {
            bool boolVal => boolVal ? "True" : "False",
            DateTime dateVal => dateVal.ToString("yyyy-MM-dd HH:mm:ss"),
            _ => memberValue?.ToString() ?? string.Empty,
        };

        return retVal;
#pragma warning restore S1121
    }
}
