/*
 * Runs a filtered Xero search for one model type and turns each returned object into a search node
 * for the workflow server. The constructor reflects the public scalar properties of TSearchResult
 * once, and that list both validates filter field ids and becomes the output columns.
 * SearchNodesAsync creates an API client, joins the filters into one query expression, hands it to
 * the injected ISearchHandler, then builds nodes through the property extractor and trims them to
 * the results limit. Failures are returned as a SearchNodesResult status instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Xero.Library;

namespace PriraTor.Connectors.Xero.Actions
{
    /// <summary>
    /// Xero SEARCH action
    /// </summary>
    internal partial class Search<TSearchResult> : ISearch
        where TSearchResult : class, new()
    {
        private readonly Connector _connector;
        private readonly ISearchHandler<TSearchResult> _searchHandler;
        private readonly PropertyExtractor<TSearchResult> _propertyExtractor;
        /// <summary>
        /// Reflected once per instance. Filter types are looked up here and
        /// MakeSearchNodeProperties copies it into the returned columns, so a property absent from
        /// this list can be neither filtered nor shown.
        /// </summary>
        private readonly IReadOnlyList<NodeProperty> _modelFields;

        private const string RESULTS_LIMIT = "ResultsLimit";
        private const string USE_CACHING = "UseCaching";

        public Search(Connector connector, ISearchHandler<TSearchResult> search_handler)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
            _searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
            _modelFields = GetModelFields();
            _propertyExtractor = new PropertyExtractor<TSearchResult>();
        }

        /// <summary>
        /// Retrieve configuration from source application that will be used to set up your action.
        /// </summary>
        /// <param name="context">Context provided by the workflow server.</param>
        /// <param name="setting_definitions">Definitions to prompt the user for parameters required for processing.</param>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // With the default "0", the ResultsLimit > 0 check in SearchNodesAsync fails and all
            // items are returned.
            setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit", "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.", TextBoxValidations.IsInteger, "0");
            setting_definitions.AddCheckBoxSetting(USE_CACHING, "Use Caching", "Check this to cache data from the server to limit the number of API transactions", "true", "false", true);
            UnitDecimalPlaces.AddSetting(setting_definitions);
            return true;
        }


        private SearchOptions LoadSearchParams(IContext context, ISettings search_settings, string query_expression = "")
        {
            // A null expression, which SearchNodesAsync passes when no filter has a value, becomes
            // an empty string.
            var search_params = new SearchOptions()
            {
                QueryExpression = query_expression ?? string.Empty,
                ResultsLimit = search_settings[RESULTS_LIMIT].ValueAsInt32(0),
                UnitDecimalPlaces = UnitDecimalPlaces.GetValue(search_settings)
            };

            return search_params;
        }
        
        /// <summary>
        /// Builds one filter clause by rendering the value as a literal for the field's type and
        /// putting field and literal into the operator's template. For example, field "Code" of
        /// type Integer with IsEqualTo and value "200" gives Code==200, and field "Name" of type
        /// String with Contains and value "Ltd" gives Name!=null AND
        /// Name.ToLower().Contains("Ltd".ToLower()).
        /// </summary>
        private string MakeSearchExpression(string field, NodePropertyTypes? field_type, FilterOperators filter_operator, string search_value)
        {
            // Integer fields are emitted as plain invariant numbers. A null type passes the raw
            // value through unquoted.
            string converted_search_value =
                field_type switch
                {
                    NodePropertyTypes.Boolean => StringConverter.ConvertToBoolean(search_value).ToString(),
                    NodePropertyTypes.DateTime => "DateTime(" + StringConverter.ConvertToDate(search_value).ToString("yyyy, MM, dd") + ")",
                    NodePropertyTypes.Integer => decimal.Parse(search_value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                    NodePropertyTypes.String => '"' + search_value + '"',
                    null => search_value,
                    _ => throw new Exception("Unsupported search field type")
                };

            // The three text operators compare both sides in lower case, so they ignore case. They
            // first test the field against null so ToLower is not called on a missing value.
            // IsEqualTo compares exactly. Any other operator throws, and the outer catch in
            // SearchNodesAsync turns that into an Error result.
            string expression = filter_operator switch
            {
                FilterOperators.IsEqualTo => "{0}=={1}",
                FilterOperators.BeginsWith => "{0}!=null AND {0}.ToLower().StartsWith({1}.ToLower())",
                FilterOperators.EndsWith => "{0}!=null AND {0}.ToLower().EndsWith({1}.ToLower())",
                FilterOperators.Contains => "{0}!=null AND {0}.ToLower().Contains({1}.ToLower())",
                _ => throw new Exception("Unsupported search operator")
            };

            return string.Format(expression, field, converted_search_value);
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                ActionResult action_result;
                XeroClient client;
                (action_result, client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);
                // A non-OK status from client creation is returned as is, before any filter work.
                if (action_result.Status != StatusCodes.OK)
                    return new SearchNodesResult(action_result.Status, action_result.Errors);

                string query_expression = null;
                // A query is built only when some filter has a non-empty value. Filters with empty
                // values, or with a field id not among the reflected model fields, are dropped
                // without error, so if every valued filter names an unknown field the joined
                // expression is an empty string.
                if (search_query?.Filters?.Any(x => !string.IsNullOrEmpty(x.Value)) == true)
                {
                    var model_fields = _modelFields.ToDictionary(x => x.Id, x => x.Type);

                    // The sequence is lazy, and MakeSearchExpression runs inside string.Join
                    // below. A value that fails to parse, such as "abc" on an Integer field,
                    // throws there and reaches the outer catch as an Error result.
                    var queries = search_query.Filters
                        .Where(filter => !string.IsNullOrEmpty(filter.Value))
                        .Where(filter => model_fields.ContainsKey(filter.FieldId))
                        .Select(filter =>
                        {
                            var field_type = model_fields[filter.FieldId];
                            return MakeSearchExpression(filter.FieldId, field_type, filter.Operator, filter.Value);
                        })
                    ;
                    query_expression = search_query.Operator switch
                    {
                        LogicalOperators.And => string.Join(" AND ", queries),
                        LogicalOperators.Or => string.Join(" OR ", queries),
                        _ => throw new Exception("Unknown logical operator"),
                    };
                }

                SearchOptions search_params = LoadSearchParams(context, search_settings, query_expression);

                IReadOnlyList<TSearchResult> selected_items;
                // An UnauthorisedException from the handler maps to Unauthorised so the caller can
                // tell it apart from other failures, which map to Error. Both are logged as
                // warnings.
                try
                {
                    selected_items = await _searchHandler.ExecuteSearchAsync(context, client, search_params).ConfigureAwait(false);
                    context.Logger.LogInformation($"{selected_items.Count} results found");
                }
                catch (UnauthorisedException ue)
                {
                    context.Logger.LogWarning(ue, ue.ToString());
                    return new SearchNodesResult(StatusCodes.Unauthorised, ue.Message);
                }
                catch (Exception ex)
                {
                    context.Logger.LogWarning(ex, ex.ToString());
                    return new SearchNodesResult(StatusCodes.Error, ex.Message);
                }

                // An empty result returns OK without the column definitions, unlike the non-empty
                // paths.
                if (selected_items.Count == 0)
                {
                    context.Logger.LogInformation("No items to return");
                    return new SearchNodesResult(StatusCodes.OK, Enumerable.Empty<ISearchNode>());
                }

                var search_nodes_properties = MakeSearchNodeProperties();
                IReadOnlyList<ISearchNode> founds_nodes = MakeSearchNodes(context.Logger, selected_items, search_nodes_properties);

                if(search_params.ResultsLimit > 0)
                {
                    // With 250 items and a limit of 100, 100 nodes are returned; with 40 items and
                    // the same limit, all 40 are returned. Nodes for every item are built before
                    // this trim.
                    int number_of_returned_items = Math.Min(selected_items.Count, search_params.ResultsLimit);
                    context.Logger.LogInformation($"Returning {number_of_returned_items} items");

                    return new SearchNodesResult(StatusCodes.OK, search_nodes_properties, founds_nodes.Take(number_of_returned_items));
                }
                else
                {
                    context.Logger.LogInformation("Returning all items");

                    return new SearchNodesResult(StatusCodes.OK, search_nodes_properties, founds_nodes);
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the handler call, such as client creation, query
                // building or node extraction, and reports them as Error.
                context.Logger.LogWarning(ex, ex.ToString());

                return new SearchNodesResult(StatusCodes.Error, ex.Message);
            }
        }

        /// <summary>
        /// Each node takes its Id and Name from the properties the handler names, plus a Properties
        /// dictionary with one value per column, keyed by column id. ToArray runs every extraction
        /// here rather than when the result is enumerated.
        /// </summary>
        private IReadOnlyList<ISearchNode> MakeSearchNodes(ILogger logger, IReadOnlyList<TSearchResult> selected_items, IReadOnlyList<NodeProperty> properties)
        {
            return selected_items.Select(item => new SearchNode
            {
                Id = _propertyExtractor.ExtractProperty(logger, item, _searchHandler.IdModelField),
                Name = _propertyExtractor.ExtractProperty(logger, item, _searchHandler.NameModelField),
                Properties = properties?.ToDictionary(
                                    x => x.Id,
                                    x => _propertyExtractor.ExtractProperty(logger, item, x.Id)),
            }).ToArray();
        }

        private IReadOnlyList<NodeProperty> MakeSearchNodeProperties()
        {
            // Creates new NodeProperty objects, so the returned list shares no instances with
            // _modelFields.
            var search_node_properties = _modelFields.Select(x => new NodeProperty(x.Id, x.DisplayName, x.Type)).ToList();
            return search_node_properties;
        }

        private IReadOnlyList<NodeProperty> GetModelFields()
        {
            // Keeps string properties and value-type properties that are not IEnumerable. Other
            // reference types, such as collections and nested objects, are excluded.
            var valid_model_fields = typeof(TSearchResult).GetProperties()
                .Where(x => (!typeof(System.Collections.IEnumerable).IsAssignableFrom(x.PropertyType) && x.PropertyType.IsValueType) ||
                    x.PropertyType == typeof(string));

            var search_model_fields = valid_model_fields.Select(x =>
            {
                // Types are matched exactly, so nullable value types such as bool? and DateTime?,
                // and other value types such as Guid or enums, fall through to the String default.
                // Every numeric type, including decimal and double, is labelled Integer.
                NodePropertyTypes type = NodePropertyTypes.String;
                if (x.PropertyType == typeof(string))
                    type = NodePropertyTypes.String;
                else if (x.PropertyType == typeof(bool))
                    type = NodePropertyTypes.Boolean;
                else if (x.PropertyType == typeof(DateTime))
                    type = NodePropertyTypes.DateTime;
                else if (x.PropertyType == typeof(int) || x.PropertyType == typeof(long)
                    || x.PropertyType == typeof(decimal) || x.PropertyType == typeof(float)
                    || x.PropertyType == typeof(double))
                    type = NodePropertyTypes.Integer;
                return new NodeProperty
                {
                    Id = x.Name,
                    DisplayName = x.Name,
                    Type = type,
                };
            }).ToArray();

            return search_model_fields;
        }
    }
}
