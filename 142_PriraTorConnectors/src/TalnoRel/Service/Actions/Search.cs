/*
 * Runs searches against a connector for one model type and reports that search type with its
 * fields. Three text settings are declared and later read back: output fields, sort expression and
 * a results limit. A search builds a query string from the caller's filters and combines it with
 * those settings. It then passes both to the search handler, which runs the query, and turns each
 * returned model into a search node with text properties. The handler supplies the field list,
 * field name conversion, name field and value extraction. Within SearchNodesAsync, exceptions are
 * logged and returned as an operator error rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.TalnoRel.Service.Actions
{
	/// <summary>
	/// Generic over the result model; the model must have a parameterless constructor and expose an
	/// Id, which becomes each node's Id.
	/// </summary>
	internal class Search<TSearchResult>: ISearch
        where TSearchResult: class, IModel, new()
	{
		/// <summary>
		/// Setting keys shared by SettingDefinitions, which declares them, and LoadSearchParams,
		/// which reads them back.
		/// </summary>
		const string OUTPUT_FORMAT = "OutputFormat";
		const string SORT_EXPRESSION = "SortExpression";
		const string RESULTS_LIMIT = "ResultsLimit";

        Connector _connector { get; }
        ISearchHandler<TSearchResult> _searchHandler { get; }


		public Search(Connector connector, ISearchHandler<TSearchResult> search_handler)
		{
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
			_searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
		}
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
            setting_definitions.AddTextSetting(OUTPUT_FORMAT, "Format", "Output format");
            setting_definitions.AddTextSetting(SORT_EXPRESSION, "Sort Expression", "The expression to sort the return results by");
            // Zero means no limit; SearchNodesAsync only trims results when the limit is above
            // zero.
            setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit", "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.", validation: TextBoxValidations.IntegersOnly, initial_value: "0");

            return true;
        }

        /// <summary>
        /// OutputFormat is split on commas with empty entries dropped, so "Title,,Id" gives
        /// ["Title","Id"] and an unset value gives null DisplayFields. A null query becomes an
        /// empty string, which is what an unfiltered search passes on. ResultsLimit is read with 0
        /// as its fallback.
        /// </summary>
        SearchOptions LoadSearchParams(IContext context, ISettings search_settings, string query_expression = "")
        {
            return new SearchOptions()
            {
				DisplayFields = search_settings[OUTPUT_FORMAT].Value?.Split(new [] { "," }, StringSplitOptions.RemoveEmptyEntries).ToArray(),
				QueryExpression = query_expression ?? string.Empty,
                SortExpression = search_settings[SORT_EXPRESSION].Value,
                ResultsLimit = search_settings[RESULTS_LIMIT].ValueAsInt32(0),
            };
		}

        /// <summary>
        /// Every field is offered with only Equals and Contains, the two operators
        /// MapSearchOperatorAndValue can translate. The result is built synchronously and returned
        /// as a completed task.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            var filters = new [] {
                               FilterOperators.Equals,
                               FilterOperators.Contains
                           };

            var fields = _searchHandler
                .GetModelFields()
                .Select(mf => new SearchField(mf.Name, mf.Label, filters))
                .ToArray();

            (var type_id, var type_name) = _searchHandler.SearchType;
            var search_type = new SearchType(type_id, type_name, fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] {search_type}));
		}

        /// <summary>
        /// Equals passes the value unchanged, while Contains wraps it in percent signs for a like
        /// match. Any other operator throws, which SearchNodesAsync turns into an OperatorError
        /// result.
        /// </summary>
        private (string, string) MapSearchOperatorAndValue(FilterOperators filter_operator, string filter_value) => filter_operator switch
        {
            FilterOperators.Equals => ("eq", filter_value),
            FilterOperators.Contains => ("like", $"%{filter_value}%"),
            _ => throw new Exception("Unsupported search operator")
        };


        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
	        try
	        {
                // The client is disposed when the method returns, on every path including errors.
                using var client = _connector.CreatePrimeClient(context, connection_settings);

                string query_string = null;
		        // Only filters with a non-empty value count. If none do, query_string stays null
		        // and the search runs unfiltered.
		        if (search_query?.Filters?.Any(x => !String.IsNullOrEmpty(x.Value)) == true)
		        {
			        IEnumerable<string> filter_expressions = search_query.Filters
                           .Where(filter => !String.IsNullOrEmpty(filter.Value))
                           .Select(filter =>
                           {
                               // The filter's field id is converted to the name the search
                               // expects. Quotes are escaped before mapping, so O'Brien with
                               // Contains becomes '%O''Brien%'.
                               string field = _searchHandler.ConvertModelFieldToSearch(filter.FieldId);
                               (string op, string value) = MapSearchOperatorAndValue(filter.Operator, filter.Value.Replace("'", "''"));
                               // Each filter becomes 'field'.op('value'). For example, Contains on
                               // Title with abc gives 'Title'.like('%abc%'). The value is inserted
                               // as the user typed it, with single quotes doubled.
                               return $"'{field}'.{op}('{value}')";
                           });

			        // Expressions are joined with a comma for And and a pipe for Or, so two
			        // filters A and B with Or give A|B.
			        var query_delimiter = search_query.Operator switch
			        {
				        LogicalOperators.And => ",", // And is the default
				        LogicalOperators.Or => "|",
				        _ => throw new Exception("Unknown logical operator")
			        };

			        query_string = string.Join(query_delimiter, filter_expressions);
		        }

                var search_params = LoadSearchParams(context, search_settings, query_string);

                IReadOnlyList<TSearchResult> response;

                // The handler's results are fully collected into a list before they are counted or
                // mapped.
                try
                {
                    response = await _searchHandler.ExecuteSearchAsync(context, client, search_params, cancellation_token)
                        .ToListAsync(cancellation_token)
                        .ConfigureAwait(false);

                    context.Logger.LogInformation($"{response.Count} results found");
                }
                catch (Exception e)
                {
                    context.Logger.LogWarning(e, e.ToString());
			        return new SearchNodesResult(StatusCodes.OperatorError, e.Message);
                }

                // An empty result is a success with no nodes and no property definitions.
                if (response.Count == 0)
                {
	                context.Logger.LogInformation("No items to return");
                    return new SearchNodesResult(StatusCodes.Success, Enumerable.Empty<ISearchNode>());
                }

                // Nodes are built for every result before the limit below is applied.
                var properties = MakeSearchNodeProperties(search_params.DisplayFields);
                var nodes = MakeSearchNodes(response, properties);

                // With 10 results and a limit of 3, the first 3 nodes are returned. A limit of 50
                // returns all 10, and a zero or negative limit returns everything.
                if (search_params.ResultsLimit > 0)
                {
                    var nodes_count = Math.Min(response.Count, search_params.ResultsLimit);
	                context.Logger.LogInformation($"Returning {nodes_count} items");
				
                    return new SearchNodesResult(StatusCodes.Success, properties, nodes.Take(nodes_count));
				}

				context.Logger.LogInformation($"Returning all items");
				
                return new SearchNodesResult(StatusCodes.Success, properties, nodes);
            }
	        catch (Exception e)
	        {
                context.Logger.LogWarning(e, e.ToString());
		        return new SearchNodesResult(StatusCodes.OperatorError, e.Message);
	        }
		}

        /// <summary>
        /// Gets the raw field value through the handler's extractor and formats it as text.
        /// </summary>
        private string ExtractProperty(TSearchResult model, string field_id)
        {
            var value = _searchHandler.FieldExtractor.GetFieldValue(model, field_id);
            return GetMemberValue(value);
        }

        /// <summary>
        /// Each node takes its Name from the handler's name field and holds one text value per
        /// chosen property, keyed by property id.
        /// </summary>
        IReadOnlyList<ISearchNode> MakeSearchNodes(IReadOnlyList<TSearchResult> selected_items, IReadOnlyList<NodeProperty> properties)
        {
			return selected_items
				.Select(item => new SearchNode
					{
						Id = item.Id,
						Name = ExtractProperty(item, _searchHandler.NameFieldId),
						Properties = properties?.ToDictionary(x => x.Id, x => ExtractProperty(item, x.Id))
					})
                .ToArray();
		}

        /// <summary>
        /// No display fields means every model field is shown. Otherwise, only model fields whose
        /// Name exactly matches a listed entry are kept, in model order. The split does not trim,
        /// so " Id" matches nothing.
        /// </summary>
        IReadOnlyList<NodeProperty> MakeSearchNodeProperties(IReadOnlyList<string> display_fields)
        {
            var model_properties = _searchHandler.GetModelFields();
            var properties = display_fields?.Any() != true
                ? model_properties
                : model_properties.Where(x => display_fields.Contains(x.Name)).ToArray();

            return properties
                .Select(x => new NodeProperty(x.Name, x.Label, NodePropertyTypes.Text))
                .ToList();
        }

        /// <summary>
        /// Booleans become "True" or "False", and DateTime uses a fixed year-month-day, 24-hour
        /// pattern. Other values use ToString, and null becomes an empty string.
        /// </summary>
        string GetMemberValue(object member_value)
		{
			return member_value switch
				   {
					   bool b => b ? "True" : "False",
					   DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss"),
					   _ => member_value?.ToString() ?? string.Empty,
				   };
		}
	}
}
