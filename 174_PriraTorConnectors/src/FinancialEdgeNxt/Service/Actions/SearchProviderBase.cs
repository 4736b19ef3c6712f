/*
 * Implements a generic search action over one entity type and leaves the fetch and the default
 * fields to subclasses. SettingDefinitions registers comma-separated display and output field
 * lists and a result cap, and GetSearchTypesAsync offers one type filtered by Name equality.
 * SearchNodesAsync calls the subclass fetch, reads each named property through
 * InstancePropertyReader, formats the values by CLR type and sorts the nodes by name. Client 401
 * and 403 errors become Unauthorised and Forbidden; any other exception is logged and becomes
 * Error.
 */
using PriraTor.Connectors.FinancialEdgeNxt.Service.Extensions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Scripting.Core;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;

abstract class SearchProviderBase<TEntity> : ISearch
{
    /// <summary>
    /// Keys of the per-search settings. SettingDefinitions writes them and SearchNodesAsync reads
    /// them back, so both must use the same names.
    /// </summary>
    private const string DISPLAY_FIELDS = "DisplayFields";

    private const string OUTPUT_FIELDS = "OutputFields";

    private const string MAX_RESULTS = "MaxResults";

    /// <summary>
    /// Serves as the search type's id and label, and appears in the log message with "s" appended.
    /// </summary>
    protected abstract string SearchTypeName { get; }

    protected abstract string[] DefaultDisplayFields { get; }

    protected abstract string[] DefaultOutputFields { get; }

    /// <summary>
    /// The property whose value becomes each node's Id; it need not appear in the display or output
    /// lists.
    /// </summary>
    protected abstract string EntityIdPropertyName { get; }

    protected abstract Task<IEnumerable<TEntity>> SearchItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, string search_text, int max_results);

    protected Connector Connector { get; }

    public SearchProviderBase(Connector connector)
    {
        Connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // Each default is the subclass array joined with commas, so ["AccountNumber",
        // "Description"] becomes "AccountNumber,Description". SearchNodesAsync splits on commas
        // without trimming, so names must be entered without spaces.
        search_settings.AddTextSetting(DISPLAY_FIELDS, "Display Fields", "Specify the fields to return for display", TextBoxValidations.None, string.Join(",", DefaultDisplayFields));

        search_settings.AddTextSetting(OUTPUT_FIELDS, "Output Fields", "Specify the fields to return for output (not shown)", TextBoxValidations.None, string.Join(",", DefaultOutputFields));

        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.TextIsNumeric, "200");

        return true;
    }

    public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        try
        {
            var SearchType = new SearchType(SearchTypeName, SearchTypeName);
            // Only one filter field is offered, and SearchNodesAsync uses just the first filter's
            // value as free text, ignoring its field and operator.
            SearchType.Fields.Add(new SearchField("Name", "Name", [FilterOperators.Equals]));
            var result = new GetSearchTypesResult(StatusCodes.Success, [SearchType]);
            return result;
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            var result = new GetSearchTypesResult(StatusCodes.Error, $"GetSearchTypesAsync Ex: {e.Message}");
            return result;
        }
    }

    public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            // With no filters, the search text is null and is passed to the subclass unchanged.
            var search_text = search_query.Filters.FirstOrDefault()?.Value;
            var max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);
            context.Logger.LogInformation($"Searching for {SearchTypeName}s: SearchText={search_text}");

            var search_results = await SearchItemsAsync(context, connection_settings, client_authorisation, search_text, max_results).ConfigureAwait(false);

            var id_property = NodePropertyFromPropertyName(EntityIdPropertyName);

            var display_property_names = search_settings[DISPLAY_FIELDS].Value?.Split(',');
            var display_properties = display_property_names?.Select(property_name => NodePropertyFromPropertyName(property_name)) ?? Enumerable.Empty<NodeProperty>();

            var output_property_names = search_settings[OUTPUT_FIELDS].Value?.Split(',');
            var output_properties = output_property_names?.Select(property_name => NodePropertyFromPropertyName(property_name)) ?? Enumerable.Empty<NodeProperty>();

            // Display fields come first, and a duplicate Id keeps only its first occurrence, so
            // accounts get AccountNumber, Description and AccountId. The order matters because the
            // first entry supplies each node's Name, and removing duplicates stops the per-node
            // dictionary from receiving the same key twice.
            var distinct_properties = display_properties.Concat(output_properties).GroupBy(node_property => node_property.Id).Select(group => group.First()).ToList();

            var logger = context.Logger;
            logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");

            // Nodes are sorted by the formatted Name string, so numeric account numbers sort as
            // text, with "10" before "9".
            var search_result_nodes = search_results?
                .Select(search_result => SearchNodeFromSearchResult(context, (object)search_result, id_property, distinct_properties))
                .OrderBy(search_result => search_result.Name)
                .ToList();

            // Only the display properties are announced as columns; output-only properties still
            // travel in each node's Properties.
            var result = new SearchNodesResult(StatusCodes.Success, display_properties, search_result_nodes ?? new List<SearchNode>());
            return result;
        }
        catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            var result = new SearchNodesResult(StatusCodes.Unauthorised, $"SearchNodesAsync Ex: {ex.Message}");
            return result;
        }
        catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 403)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            var result = new SearchNodesResult(StatusCodes.Forbidden, $"SearchNodesAsync Ex: {ex.Message}");
            return result;
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            var result = new SearchNodesResult(StatusCodes.Error, $"SearchNodesAsync Ex: {e.Message}");
            return result;
        }
    }

    private static SearchNode SearchNodeFromSearchResult(IContext context, object search_result, NodeProperty id_property, IEnumerable<NodeProperty> node_properties)
    {
        var search_node = new SearchNode();
        search_node.Id = GetFormattedObjectPropertyValue(context, search_result, id_property);
        // If both field lists are empty, First() throws here, and SearchNodesAsync reports an
        // Error.
        search_node.Name = GetFormattedObjectPropertyValue(context, search_result, node_properties.First());
        search_node.IsContainer = false;
        search_node.HasChildren = false;
        search_node.Properties = new Dictionary<string, string>();
        foreach (var node_property in node_properties)
        {
            var value = GetFormattedObjectPropertyValue(context, search_result, node_property);
            search_node.Properties.Add(node_property.Id, value);
        }
        return search_node;
    }

    /// <summary>
    /// Returns null when the value is null, when its node type has no case below, or when reading
    /// or converting throws. The exception is logged and not rethrown, so one bad value leaves the
    /// rest of the search intact.
    /// </summary>
    private static string? GetFormattedObjectPropertyValue(IContext context, Object input_object, NodeProperty property)
    {
        try
        {
            var reader = new InstancePropertyReader(property.Id);
            var value = reader.ReadValue(input_object);

            if (value != null)
            {
                switch (property.Type)
                {
                    case NodePropertyTypes.Boolean:
                        // Booleans are written in lower case, whereas Convert.ToString would give
                        // "True" or "False".
                        return Convert.ToBoolean(value) ? "true" : "false";
                    case NodePropertyTypes.Date:
                        return Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                    case NodePropertyTypes.DateTime:
                        return Convert.ToDateTime(value).ToString("yyyy-MM-ddTHH:mm:ss");
                    case NodePropertyTypes.Numeric:
                    case NodePropertyTypes.String:
                        return Convert.ToString(value);
                }
            }
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
        }
        return null;
    }

    /// <summary>
    /// Maps the property's CLR type onto a node type. Any type not listed falls back to String,
    /// including nullable forms such as bool?, because typeof(bool?) differs from typeof(bool).
    /// </summary>
    private static NodeProperty NodePropertyFromPropertyName(string property_name)
    {
        var entity_type = typeof(TEntity);
        var property_type = new InstancePropertyReader(property_name).DeterminePropertyType(entity_type);

        var node_property_type = NodePropertyTypes.String;
        if (property_type == typeof(bool))
        {
            node_property_type = NodePropertyTypes.Boolean;
        }
        else if (property_type == typeof(DateTime))
        {
            node_property_type = NodePropertyTypes.DateTime;
        }
        else if (property_type == typeof(decimal))
        {
            node_property_type = NodePropertyTypes.Numeric;
        }
        else if (property_type == typeof(double))
        {
            node_property_type = NodePropertyTypes.Numeric;
        }
        else if (property_type == typeof(int))
        {
            node_property_type = NodePropertyTypes.Numeric;
        }
        else if (property_type == typeof(long))
        {
            node_property_type = NodePropertyTypes.Numeric;
        }

        var display_name = GeneratePropertyDisplayName(property_name);
        return new NodeProperty(property_name, display_name, node_property_type);
    }

    private static string GeneratePropertyDisplayName(string field_name)
    {
        // "/" becomes " - ", and a space is inserted before each capital run that follows a
        // lower-case letter, digit or underscore. For example, "AccountNumber" gives "Account
        // Number" and "Parent/ProjectId" gives "Parent - Project Id".
        return Regex.Replace(field_name.Replace("/", " - "), "([a-z0-9_])([A-Z]+)", "$1 $2");
    }
}
