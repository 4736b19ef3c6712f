// Written for the build: used by the service's document and index searches, not shipped. It offers a view's fields
// as a search type, turns the routing server's search query into the client's view query string, and answers with
// the indexes found as search nodes.
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using SdkLogicalOperators = PriraTor.Connectors.Sdk.Service.Actions.Search.LogicalOperators;
using SdkSearchQuery = PriraTor.Connectors.Sdk.Service.Actions.Search.SearchQuery;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

internal class IndexSearchHelper
{
    private static readonly FilterOperators[] TEXT_OPERATORS = [FilterOperators.Equals, FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith];
    private static readonly FilterOperators[] VALUE_OPERATORS = [FilterOperators.Equals];

    private readonly ILogger _logger;
    private readonly IEcmClient _client;

    public IndexSearchHelper(ILogger logger, IEcmClient client)
    {
        _logger = logger;
        _client = client;
    }

    /// <summary>The view as a search type: one search field per view field (its query name), text fields with the text operators.</summary>
    public SearchType GetSearchType(string view_name, string display_name)
    {
        var fields = _client.GetViewFields(view_name);

        if (!fields.Success)
        {
            throw new InvalidOperationException(fields.ErrorMessage);
        }

        return new SearchType(view_name, display_name,
            fields.Value.Select(field => new SearchField(field.QueryName, field.Caption,
                field.FieldType == FieldTypes.FieldText ? TEXT_OPERATORS : VALUE_OPERATORS)));
    }

    /// <summary>
    /// Runs the query in the view its type names and gives the indexes found (at most max_results), each with its
    /// fields as properties, those named in exclude_properties left out.
    /// </summary>
    public (IEnumerable<ISearchNode> nodes, IEnumerable<NodeProperty> properties) GetSearchResults(SdkSearchQuery search_query, string[] exclude_properties, int max_results)
    {
        var query = BuildQueryString(search_query);
        _logger.LogInformation($"Searching view: {query}");

        var result = _client.SearchView(query);

        if (!result.Success)
        {
            throw new InvalidOperationException(result.ErrorMessage);
        }

        var excluded = new HashSet<string>(exclude_properties ?? [], StringComparer.OrdinalIgnoreCase);
        var indexes = result.Value.Take(max_results > 0 ? max_results : int.MaxValue).ToList();
        var properties = new List<NodeProperty>();

        foreach (var field in indexes.SelectMany(index => index.Fields))
        {
            if (!excluded.Contains(field.Name) && properties.All(p => p.Id != field.Name))
            {
                properties.Add(new NodeProperty(field.Name, field.Caption ?? field.Name, NodePropertyTypes.Text));
            }
        }

        var nodes = indexes.Select(index => (ISearchNode)new SearchNode
        {
            Id = index.Url,
            Name = string.IsNullOrEmpty(index.Description) ? index.ConcatenatedDisplayFields : index.Description,
            HasChildren = index.SubItems.Count > 0,
            Properties = index.Fields.Where(field => !excluded.Contains(field.Name))
                .GroupBy(field => field.Name).ToDictionary(group => group.Key, group => group.First().Value ?? ""),
        }).ToList();

        return (nodes, properties);
    }

    /// <summary>SELECT * FROM view [WHERE field op 'value' AND|OR ...]; values are escaped.</summary>
    internal static string BuildQueryString(SdkSearchQuery search_query)
    {
        var view = search_query.TypeId;

        if (string.IsNullOrEmpty(view))
        {
            throw new ArgumentException("The search has no view.");
        }

        var conditions = search_query.Filters
            .Where(filter => !string.IsNullOrEmpty(filter.FieldId) && !string.IsNullOrEmpty(filter.Value))
            .Select(filter =>
            {
                var value = QueryBuilder.EscapeString(filter.Value);
                return filter.Operator switch
                {
                    FilterOperators.Contains => $"{filter.FieldId} LIKE '%{value}%'",
                    FilterOperators.StartsWith => $"{filter.FieldId} LIKE '{value}%'",
                    FilterOperators.EndsWith => $"{filter.FieldId} LIKE '%{value}'",
                    FilterOperators.NotEquals => $"{filter.FieldId} <> '{value}'",
                    FilterOperators.GreaterThan => $"{filter.FieldId} > '{value}'",
                    FilterOperators.LessThan => $"{filter.FieldId} < '{value}'",
                    FilterOperators.GreaterThanOrEquals => $"{filter.FieldId} >= '{value}'",
                    FilterOperators.LessThanOrEquals => $"{filter.FieldId} <= '{value}'",
                    _ => $"{filter.FieldId} = '{value}'",
                };
            })
            .ToList();

        var join = search_query.Operator == SdkLogicalOperators.Or ? " OR " : " AND ";

        return conditions.Count == 0 ? $"SELECT * FROM {view}" : $"SELECT * FROM {view} WHERE {string.Join(join, conditions)}";
    }
}
