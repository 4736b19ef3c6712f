/*
 * Runs a connector search over one Xero model type and turns the results into search nodes. On
 * construction it reflects over TSearchResult once to collect its searchable scalar fields.
 * SearchNodesAsync then creates an API client and turns the query's non-empty filters into one
 * expression joined by AND or OR. It passes that expression, the results limit and the
 * decimal-place setting to the injected search handler. Each returned item is flattened into
 * string properties through PropertyExtractor, and the list is cut to the results limit
 * afterwards, so failures come back as status results rather than exceptions.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System.Globalization;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal partial class Search<TSearchResult> : Sdk.Service.Actions.ISearch where TSearchResult : class, new()
{
    #region Settings

    /// <summary>
    /// Setting keys shared by SettingDefinitions, which declares them, and LoadSearchParams, which
    /// reads them back by the same name.
    /// </summary>
    private const string RESULTS_LIMIT = "ResultsLimit";
    private const string USE_CACHING = "UseCaching";

    #endregion

    private readonly Connector _connector;

    private readonly ISearchHandler<TSearchResult> _searchHandler;
    private readonly PropertyExtractor<TSearchResult> _propertyExtractor;
    /// <summary>
    /// Computed once per instance by reflection; it drives both which filters are accepted and
    /// which properties each node carries.
    /// </summary>
    private readonly IReadOnlyList<Sdk.Service.Actions.NodeProperty> _modelFields;

    public Search(Connector connector, ISearchHandler<TSearchResult> search_handler)
    {
        this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
        this._searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
        this._modelFields = GetModelFields();
        this._propertyExtractor = new();
    }

    #region ISearch

    /// <summary>
    /// Declares the results limit (default "0", meaning no cap), the caching checkbox and the unit
    /// decimal places setting.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit", "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.", Sdk.Service.TextBoxValidations.Integer0Plus, "0");
        setting_definitions.AddCheckBoxSetting(USE_CACHING, "Use Caching", "Check this to cache data from the server to limit the number of API transactions", "true", "false", true);

        UnitDecimalPlaces.AddSetting(setting_definitions);

        return true;
    }

    /// <summary>
    /// An explicit null expression is turned into an empty string, so a query with no usable
    /// filters reaches the handler as "" rather than null.
    /// </summary>
    private SearchOptions LoadSearchParams(IContext context, ISettings search_settings, string query_expression = "") =>
        new()
        {
            QueryExpression = query_expression ?? string.Empty,
            ResultsLimit = search_settings[RESULTS_LIMIT].ValueAsInt32(0),
            UnitDecimalPlaces = UnitDecimalPlaces.GetValue(search_settings)
        };


    /// <summary>
    /// Builds one filter clause such as Name!=null AND Name.ToLower().Contains("ab".ToLower());
    /// Number fields are emitted as plain invariant numbers.
    /// </summary>
    private string MakeSearchExpression(string field, Sdk.Service.Actions.NodePropertyTypes? field_type, Sdk.Service.Actions.Search.FilterOperators filter_operator, string search_value) {
        string search_template, search_param;

        if(field_type != null) {
            switch(field_type) {
                case Sdk.Service.Actions.NodePropertyTypes.Boolean:
                    search_param = StringConverter.ConvertToBoolean(search_value).ToString();
                    break;
                case Sdk.Service.Actions.NodePropertyTypes.DateTime:
                    // The quoted parts are literal text, so a date renders as DateTime(yyyy, MM,
                    // dd) with a zero-padded month and day.
                    search_param = StringConverter.ConvertToDate(search_value).ToString("'DateTime('yyyy', 'MM', 'dd')'");
                    break;
                case Sdk.Service.Actions.NodePropertyTypes.String:
                    // Backslashes are escaped before quotes so the added escape characters are not
                    // doubled; ab"c becomes "ab\"c".
                    search_param = "\"" + search_value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                    break;
                case Sdk.Service.Actions.NodePropertyTypes.Number:
                    // Reparsing with the invariant culture normalises the value; "1,000" becomes
                    // 1000. Text that does not parse throws, and the outer catch returns
                    // InternalError.
                    search_param = decimal.Parse(search_value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new Exception("Unsupported search field type");
            }
        } else { 
            // With no type known, the raw value is inserted unquoted and unescaped.
            search_param = search_value;  
        }

        // Every operator except EqualTo first guards against null and compares case-insensitively
        // by lowering both sides.
        switch (filter_operator) {
            case Sdk.Service.Actions.Search.FilterOperators.EqualTo:
                search_template = "{0}=={1}";
                break;
            case Sdk.Service.Actions.Search.FilterOperators.BeginsWith:
                search_template = "{0}!=null AND {0}.ToLower().StartsWith({1}.ToLower())";
                break;
            case Sdk.Service.Actions.Search.FilterOperators.EndsWith:
                search_template = "{0}!=null AND {0}.ToLower().EndsWith({1}.ToLower())";
                break;
            case Sdk.Service.Actions.Search.FilterOperators.Contains:
                search_template = "{0}!=null AND {0}.ToLower().Contains({1}.ToLower())";
                break;
            default:
                throw new Exception("Unsupported search operator");
        }

        // For example, field Name with String, Contains and ab gives Name!=null AND
        // Name.ToLower().Contains("ab".ToLower()), while EqualTo gives Name=="ab".
        return string.Format(search_template, field, search_param);
    }

    public async Task<Sdk.Service.Actions.Search.SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings search_settings, Sdk.Service.Actions.Search.SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            // A failed client creation is passed back with its own status and errors before any
            // query work is done.
            var (attempt, client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);

            if (attempt.Status != Sdk.Service.StatusCodes.Ok)
                return new Sdk.Service.Actions.Search.SearchNodesResult(attempt.Status, attempt.Errors);

            #region Search

            // Stays null when there is no query or every filter value is empty; LoadSearchParams
            // then substitutes an empty string.
            var query_expression = default(string);
            
            if (search_query?.Filters?.Any(x => !string.IsNullOrEmpty(x.Value)) ?? false) {
                var model_fields = _modelFields.ToDictionary(x => x.Id, x => x.Type);

                // Filters whose field is not a reflected model field are dropped silently. If all
                // of them are dropped, the joined expression is an empty string.
                var filters = search_query.Filters
                    .Where(filter => !string.IsNullOrEmpty(filter.Value))
                    .Where(filter => model_fields.ContainsKey(filter.FieldId))
                    .Select(filter => {
                        var node_type = model_fields[filter.FieldId];
                        return MakeSearchExpression(filter.FieldId, node_type, filter.Operator, filter.Value);
                    });

                // The query is lazy, so the clauses are only built inside string.Join; a build
                // error surfaces here and is caught by the outer catch.
                switch(search_query.Operator) {
                    case Sdk.Service.Actions.Search.LogicalOperators.And:
                        query_expression = string.Join(" AND ", filters);
                        break;
                    case Sdk.Service.Actions.Search.LogicalOperators.Or:
                        query_expression = string.Join(" OR ", filters);
                        break;
                    default:
                        throw new Exception("Unknown logical operator");
                }
            }

            var options = LoadSearchParams(context, search_settings, query_expression);

            IReadOnlyList<TSearchResult> selected_items;
            try {
                // Handler failures are mapped to statuses: UnauthorisedException gives
                // ValidationFailed, and anything else gives InternalError, with the exception
                // message as the error.
                selected_items = await _searchHandler.ExecuteSearchAsync(context, client, options).ConfigureAwait(false);
                context.Logger.LogInformation($"{selected_items.Count} results found");
            } catch (UnauthorisedException e) { // Thrown when there is an API authorisation exception, Bad Request / Unauthorised.
                context.Logger.LogWarning(e, e.ToString());
                return new(Sdk.Service.StatusCodes.ValidationFailed, e.Message);
            } catch (Exception ex) { // Any unanticipated issue like network issues.
                context.Logger.LogWarning(ex, ex.ToString());
                return new(Sdk.Service.StatusCodes.InternalError, ex.Message);
            }

            #region Process

            // An empty result returns Ok with no node properties at all, unlike the non-empty
            // paths.
            if (selected_items.Count == 0) {
                context.Logger.LogInformation("No items to return");
                return new(Sdk.Service.StatusCodes.Ok, Enumerable.Empty<Sdk.Service.Actions.Search.ISearchNode>());
            }

            // Nodes are built for every returned item, and the limit is applied only afterwards.
            var node_properties = MakeSearchNodeProperties();
            var nodes = MakeSearchNodes(context.Logger, selected_items, node_properties);

            #endregion

            // The limit applies only when positive. With a limit of 10 and 25 results, items is 10
            // and only the first 10 nodes are returned; with 4 results, all 4 are returned.
            if (options.ResultsLimit > 0) {
                var items = Math.Min(selected_items.Count, options.ResultsLimit);
                context.Logger.LogInformation($"Returning {items} items");
                return new(Sdk.Service.StatusCodes.Ok, node_properties, nodes.Take(items));
            }

            context.Logger.LogInformation("Returning all items");
            return new(Sdk.Service.StatusCodes.Ok, node_properties, nodes);

            #endregion
        }
        catch(Exception e) {
            context.Logger.LogWarning(e, e.ToString());
            return new(Sdk.Service.StatusCodes.InternalError, e.Message);
        }
    }

    /// <summary>
    /// ToArray forces extraction now, so each property is read once per item. Properties are keyed
    /// by property name and hold the formatted strings.
    /// </summary>
    private IReadOnlyList<Sdk.Service.Actions.Search.ISearchNode> MakeSearchNodes(ILogger logger, IReadOnlyList<TSearchResult> selected_items, IReadOnlyList<Sdk.Service.Actions.NodeProperty> properties)
        => selected_items.Select(item => new Sdk.Service.Actions.Search.SearchNode
        {
            Id = _propertyExtractor.ExtractProperty(logger, item, _searchHandler.IdModelField),
            Name = _propertyExtractor.ExtractProperty(logger, item, _searchHandler.NameModelField),
            Properties = properties?.ToDictionary(x => x.Id, x => _propertyExtractor.ExtractProperty(logger, item, x.Id))
        }).ToArray();

    /// <summary>
    /// Copies each reflected field into a new NodeProperty, so callers never receive the cached
    /// _modelFields instances.
    /// </summary>
    private IReadOnlyList<Sdk.Service.Actions.NodeProperty> MakeSearchNodeProperties() => _modelFields.Select(x => new Sdk.Service.Actions.NodeProperty(x.Id, x.DisplayName, x.Type)).ToList();

    /// <summary>
    /// Keeps public string properties and value-type properties that are not enumerable; lists and
    /// other reference types are excluded.
    /// </summary>
    private IReadOnlyList<Sdk.Service.Actions.NodeProperty> GetModelFields() =>
        typeof(TSearchResult)
        .GetProperties()
        .Where(x => (!typeof(System.Collections.IEnumerable).IsAssignableFrom(x.PropertyType) && x.PropertyType.IsValueType) || x.PropertyType == typeof(string))
        .ToArray()
        .Select(x => {
            // Any kept type not matched below keeps the String default. This includes DateTime?,
            // bool?, Guid and enums, since only the exact types are compared.
            var field_type = Sdk.Service.Actions.NodePropertyTypes.String;

            if(x.PropertyType == typeof(string))
                field_type = Sdk.Service.Actions.NodePropertyTypes.String;
            else if(x.PropertyType == typeof(bool))
                field_type = Sdk.Service.Actions.NodePropertyTypes.Boolean;
            else if(x.PropertyType == typeof(DateTime))
                field_type = Sdk.Service.Actions.NodePropertyTypes.DateTime;
            else if(x.PropertyType == typeof(int) || x.PropertyType == typeof(long) || x.PropertyType == typeof(decimal) || x.PropertyType == typeof(float) || x.PropertyType == typeof(double))
                field_type = Sdk.Service.Actions.NodePropertyTypes.Number;

            return new Sdk.Service.Actions.NodeProperty
            {
                Id = x.Name,
                DisplayName = x.Name,
                Type = field_type
            };
        })
        .ToArray();

    #endregion
}
