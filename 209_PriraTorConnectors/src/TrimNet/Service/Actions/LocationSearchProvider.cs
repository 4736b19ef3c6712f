/*
 * Exposes a location search to the connector host: it declares a result-size setting and one
 * search type with its filterable fields, then runs queries over a pooled connection. Each filter
 * in a query is translated into the library's filter form, and all of them share the query's
 * single logical operator. The translated filters go to the client, and each returned location
 * becomes a flat search node. The connection taken at the start of a search is handed back in a
 * finally block.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TrimNet.Service.Actions
{
    internal class LocationSearchProvider : ISearch
    {
        /// <summary>
        /// Key shared between SettingDefinitions, where the setting is declared, and
        /// SearchNodesAsync, where it is read back.
        /// </summary>
        const string MAX_RESULTS = "MaxResults";

        private readonly IClientFactory _connector;

        public LocationSearchProvider(IClientFactory connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Declares one integer-only setting that limits how many results a search asks for; the
        /// value offered by default is 200.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results",
             "Specify the maximum number of results that search can return",
             TextBoxValidations.IntegersOnly, "200");
            return true;
        }

        /// <summary>
        /// Builds the search schema without touching the connection: one Location type with five
        /// fields. URI allows only exact matching and the other four allow substring matching.
        /// These field ids are what later arrive as FieldId in each filter.
        /// </summary>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            var location_search_type = new SearchType("Location", "Location");

            location_search_type.Fields.Add(new SearchField("Name", "Name", new[] { FilterOperators.Contains }, ""));
            location_search_type.Fields.Add(new SearchField("LoginName", "Login Name", new[] { FilterOperators.Contains }, ""));
            location_search_type.Fields.Add(new SearchField("EmailAddress", "Email Address", new[] { FilterOperators.Contains }, ""));
            location_search_type.Fields.Add(new SearchField("IdNumber", "ID Number", new[] { FilterOperators.Contains }, ""));
            location_search_type.Fields.Add(new SearchField("URI", "URI", new[] { FilterOperators.Equals }, ""));

            var types = new List<SearchType>();

            types.Add(location_search_type);

            return new GetSearchTypesResult(StatusCodes.Ok, types);
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            // A failed connection is reported as a server error before the try block, so the
            // finally below never releases a connection that was not obtained.
            if (!_connector.GetConnection(context, connection_settings, out var connection, out var error_message))
            {
                context.Logger.LogWarning("Connect failed - " + error_message);
                return new SearchNodesResult(StatusCodes.InternalServerError, error_message);
            }

            try
            {
                var client = connection.ClientProxy;
                // ValueAsInt32 is passed 50 here, while the declared setting offers 200.
                var max_results = search_settings[MAX_RESULTS].ValueAsInt32(50);

                // Only And maps to And; any other query operator becomes Or, and that one operator
                // is applied to every filter in the query.
                var logical_operator = search_query.Operator == Sdk.Service.Actions.Search.LogicalOperators.And ? Library.LogicalOperators.And : Library.LogicalOperators.Or;

                var filters = search_query.Filters.Select((i) => ConvertToSearchFilter(i, logical_operator)).ToList();

                if (client.SearchForLocations(filters, max_results, out var locations, out error_message))
                {
                    // Column descriptions for the result grid; their ids match the keys put into
                    // each node's Properties below.
                    var properties = new List<NodeProperty>(new[] { new NodeProperty("Name", "Name", NodePropertyTypes.String), 
                    new NodeProperty("EmailAddress", "Email Address", NodePropertyTypes.String),
                     new NodeProperty("IdNumber", "ID Number", NodePropertyTypes.String),
                     new NodeProperty("Uri", "URI", NodePropertyTypes.Number),
                    });

                    var nodes = locations.Select((record) =>
                    {
                        var node = new Sdk.Service.Actions.Search.SearchNode();

                        // The location's Uri serves as the node id and is also exposed as the Uri
                        // property; locations are leaves, so IsContainer is false.
                        node.Id = record.Uri.ToString();
                        node.Name = record.FullFormattedName;
                        node.IsContainer = false;

                        node.Properties = new Dictionary<string, string>();
                        node.Properties.Add("Name", record.FullFormattedName);
                        node.Properties.Add("EmailAddress", record.EmailAddress);
                        node.Properties.Add("IdNumber", record.IdNumber);
                        node.Properties.Add("Uri", record.Uri.ToString());

                        return node as ISearchNode;
                    });

                    return new SearchNodesResult(StatusCodes.Ok, properties, nodes);
                }
                // A false return from the client search is reported as Unauthorised, carrying the
                // client's message.
                return new SearchNodesResult(StatusCodes.Unauthorised, error_message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // Exceptions during the search are logged in full and also mapped to Unauthorised.
                return new SearchNodesResult(StatusCodes.Unauthorised, $"SearchNodesAsync Ex: {ex.Message}");
            }
            finally
            {
                // Runs on success, failure and exception alike; the Connector implementation logs
                // errors here instead of throwing them.
                _connector.ReleaseConnection(context, connection);
            }
        }

        /// <summary>
        /// Copies the field id and the shared logical operator, then sets the operator text and
        /// value according to the filter operator. Operators other than Equals and Contains leave
        /// Operator and Value as the new filter holds them.
        /// </summary>
        private static Library.SearchFilter ConvertToSearchFilter(Sdk.Service.Actions.Search.SearchFilter source, Library.LogicalOperators logical_operator)
        {
            var search_filter = new Library.SearchFilter();
            search_filter.Field = source.FieldId;
            search_filter.LogicalOperator = logical_operator;

            switch (source.Operator)
            {
                case Sdk.Service.Actions.Search.FilterOperators.Equals:
                    search_filter.Operator = "Equals";
                    search_filter.Value = source.Value;
                    break;
                case Sdk.Service.Actions.Search.FilterOperators.Contains:
                    search_filter.Operator = "Contains";
                    // Contains becomes a wildcard pattern: "smith" becomes "*smith*", and a null
                    // or empty value becomes a lone "*".
                    search_filter.Value = string.IsNullOrEmpty(source.Value) ? "*" : $"*{source.Value}*";
                    break;
            }

            return search_filter;
        }
    }
}
