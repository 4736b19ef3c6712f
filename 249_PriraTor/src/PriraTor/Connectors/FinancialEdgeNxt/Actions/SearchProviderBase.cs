/*
 * Exposes one FinancialEdgeNxt entity type as a connector search. It registers display, output and
 * max-result settings and offers a single search type filtered by Name. It then runs the
 * subclass's SearchItemsAsync and turns each returned entity into a SearchNode. Field paths are
 * checked against TEntity to choose a node type and a spaced display label. The same paths are
 * read from each result object to fill the node's string properties. Failures are logged and
 * returned as Exception status results rather than thrown.
 */
using Blackbaud.Common.Serialization;
using Blackbaud.SkyApi;
using PriraTor.Sdk;
using PriraTor.Utilities;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
	/// <summary>
	/// Subclasses supply the search type name, the default field lists, the property used as the
	/// node Id and the fetch itself; settings, parsing and conversion are shared here.
	/// </summary>
	internal abstract class SearchProviderBase<TEntity> : ISearch
	{
		const string DisplayFields = "DisplayFields";
		const string OutputFields = "OutputFields";
		const string MaxResults = "MaxResults";

		protected abstract string SearchTypeName { get; }
		protected abstract string[] DefaultDisplayFields { get; }
		protected abstract string[] DefaultOutputFields { get; }
		protected abstract string EntityIdPropertyName { get; }
		/// <summary>
		/// Receives only the first filter term, or an empty string, and the parsed result limit;
		/// the entities it returns are converted here, not by the subclass.
		/// </summary>
		protected abstract Task<IEnumerable<TEntity>> SearchItemsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, string searchText, int maxResults);

		protected Connector Connector { get; }

		public SearchProviderBase(Connector connector)
		{
			Connector = connector;
		}

		/// <summary>
		/// The field settings default to the subclass lists joined by commas, so a user edits the
		/// same comma-separated format that SearchNodesAsync splits.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings searchSettings)
		{
			searchSettings.AddTextSetting(DisplayFields, "Display Fields",
				"Specify the fields to return for display", TextBoxValidations.None, string.Join(",", DefaultDisplayFields));
			searchSettings.AddTextSetting(OutputFields, "Output Fields",
				"Specify the fields to return for output (not shown)", TextBoxValidations.None, string.Join(",", DefaultOutputFields));

			searchSettings.AddTextSetting(MaxResults, "Max Results",
				"Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");

			return true;
		}

		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings searchSettings, CancellationToken cancellationToken)
		{
			try
			{
				var searchType = new SearchType(SearchTypeName, SearchTypeName);
				var searchFields = searchType.Fields;
				// Name is the only searchable field, with Like as its only operator, which matches
				// SearchNodesAsync reading a single filter term.
				searchFields.Add(new SearchField("Name", "Name", new[] { FilterOperators.Like }));

				return Task.FromResult(new GetSearchTypesResult(WebApps.Connectors.Sdk.StatusCodes.OK, new[] { searchType }));
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult(new GetSearchTypesResult(WebApps.Connectors.Sdk.StatusCodes.Exception, "GetSearchTypesAsync Ex: " + ex.Message));
			}
		}

		public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings searchSettings, SearchQuery searchQuery, string parentId, CancellationToken cancellationToken)
		{
			var entityIdProperty = NodePropertyFromPropertyName(EntityIdPropertyName);
			var displayFields = searchSettings.GetSettingValue(DisplayFields);
			var outputFields = searchSettings.GetSettingValue(OutputFields);

			// A blank setting falls back to the subclass defaults; otherwise the value is split on
			// commas, so "Name,Id" gives two properties whose types and labels come from TEntity.
			var displayNodeProperties =
				(string.IsNullOrWhiteSpace(displayFields) ? DefaultDisplayFields : displayFields.Split(','))
				.Select(propertyName => NodePropertyFromPropertyName(propertyName))
				.ToList();

			var outputNodeProperties =
				(string.IsNullOrWhiteSpace(outputFields) ? DefaultOutputFields : outputFields.Split(','))
				.Select(propertyName => NodePropertyFromPropertyName(propertyName))
				.ToList();

			var allNodeProperties = displayNodeProperties.Concat(outputNodeProperties).ToList();

			// Keeping only the first property for each Id preserves the display fields first and
			// in their order, so the first display field still becomes the node Name. It also
			// avoids a duplicate-key failure when the Properties dictionary is filled.
			var distinctProperties = allNodeProperties
				.GroupBy(nodeProperty => nodeProperty.Id)
				.Select(group => group.First())
				.ToList();

			// An empty or non-numeric setting such as "abc" falls back to 200, the same value as
			// the setting's default.
			if (!int.TryParse(searchSettings.GetSettingValue(MaxResults), out int maxResults))
			{
				maxResults = 200;
			}

			var parameters = new SearchResultsParameter
			{
				MaxResults = maxResults
			};
			// Only the first filter is used; with no filters the search runs with an empty string.
			var searchText = (searchQuery.Filters.FirstOrDefault()?.Term) ?? string.Empty;

			try
			{
				var searchResultList = await SearchItemsAsync(context, connectionSettings, clientAuthorisation, searchText, parameters.MaxResults).ConfigureAwait(false);

				// Results are sorted by their formatted Name after conversion, so the displayed
				// order does not depend on the order the subclass returned them in.
				var actionSearchResults =
					searchResultList
					.Select(searchResult => SearchNodeFromSearchResult(context, searchResult, entityIdProperty, distinctProperties))
					.OrderBy(searchResult => searchResult.Name)
					.ToList();

				return new SearchNodesResult(WebApps.Connectors.Sdk.StatusCodes.OK, actionSearchResults, parameters);
			}
			catch (HttpClientException ex)
			{
				// HTTP failures become a service error message without being logged here, while
				// any other exception is logged as a warning first.
				return new SearchNodesResult(WebApps.Connectors.Sdk.StatusCodes.Exception,
					new ServiceErrorResult(context, ex, Connector.Telemetry).Message);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return new SearchNodesResult(WebApps.Connectors.Sdk.StatusCodes.Exception,
					new GeneralErrorResult(context, ex, Connector.Telemetry).Message);
			}
		}

		/// <summary>
		/// Id comes from the entity id property and Name from the first distinct property; every
		/// distinct property, including that first one, is also stored under its path in
		/// Properties.
		/// </summary>
		static SearchNode SearchNodeFromSearchResult(IContext context, object searchResult, NodeProperty idProperty, IEnumerable<NodeProperty> nodeProperties)
		{
			var searchNode = new SearchNode
			{
				Id = GetFormattedObjectPropertyValue(context, searchResult, idProperty),
				Name = GetFormattedObjectPropertyValue(context, searchResult, nodeProperties.First()),
				IsContainer = false,
				HasChildren = false,
				Properties = new Dictionary<string, string>()
			};

			foreach (var nodeProperty in nodeProperties)
			{
				var strPropertyValue = GetFormattedObjectPropertyValue(context, searchResult, nodeProperty);
				searchNode.Properties.Add(nodeProperty.Id, strPropertyValue);
			}

			return searchNode;
		}

		/// <summary>
		/// Returns null when the value is null or the property type has no case. It also returns
		/// null when reading or converting throws; that exception is logged so one bad field does
		/// not fail the whole search.
		/// </summary>
		static string GetFormattedObjectPropertyValue(IContext context, object inputObject, NodeProperty property)
		{
			try
			{
				// The reader is given '/' as its separator, the same character
				// GeneratePropertyDisplayName turns into " - ".
				var propertyReader = new InstancePropertyReader(property.Id, new[] { '/' });
				var objectPropertyValue = propertyReader.ReadValue(inputObject);

				if (objectPropertyValue != null)
				{
					// Convert objectType to node type...
					switch (property.Type)
					{
						case NodePropertyTypes.Boolean:
							// Booleans are written in lower case, "true" or "false", rather than
							// the "True" that Convert.ToString would give.
							return (Convert.ToBoolean(objectPropertyValue) ? "true" : "false");
						case NodePropertyTypes.Date:
							return Convert.ToDateTime(objectPropertyValue).ToString("yyyy-MM-dd");
						case NodePropertyTypes.DateTime:
							return Convert.ToDateTime(objectPropertyValue).ToString("yyyy-MM-ddTHH:mm:ss");
						case NodePropertyTypes.Number:
						case NodePropertyTypes.Text:
							return Convert.ToString(objectPropertyValue);
					}
				}
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
			}

			return null;
		}

		/// <summary>
		/// The type is taken from TEntity's declared property type, not from any result value, so
		/// it is resolved once per field per search.
		/// </summary>
		static NodeProperty NodePropertyFromPropertyName(string propertyName)
		{
			var entityType = typeof(TEntity);
			var propertyReader = new InstancePropertyReader(propertyName, new[] { '/' });

			Type fieldType = propertyReader.DeterminePropertyType(entityType);
			NodePropertyTypes nodeType;

			// Only exact type matches count: bool, DateTime and the four numeric types listed.
			// Anything else, including nullable forms such as int? or DateTime?, is treated as
			// Text.
			if (fieldType == typeof(bool))
			{
				nodeType = NodePropertyTypes.Boolean;
			}
			else if (fieldType == typeof(DateTime))
			{
				nodeType = NodePropertyTypes.DateTime;
			}
			else if (fieldType == typeof(decimal))
			{
				nodeType = NodePropertyTypes.Number;
			}
			else if (fieldType == typeof(double))
			{
				nodeType = NodePropertyTypes.Number;
			}
			else if (fieldType == typeof(int))
			{
				nodeType = NodePropertyTypes.Number;
			}
			else if (fieldType == typeof(long))
			{
				nodeType = NodePropertyTypes.Number;
			}
			else
			{
				nodeType = NodePropertyTypes.Text;
			}

			// The raw path stays the Id so values can be read back from results; only the label is
			// reformatted.
			var name = GeneratePropertyDisplayName(propertyName);
			return new NodeProperty(propertyName, name, nodeType);
		}

		/// <summary>
		/// Builds a label from a path: "Account/AccountNumber" becomes "Account - AccountNumber",
		/// then "Account - Account Number", because a space is inserted wherever a lower-case
		/// letter, digit or underscore is followed by capitals.
		/// </summary>
		static string GeneratePropertyDisplayName(string fieldName)
		{
			var propertyReference = fieldName.Replace("/", " - ");

			// Split token based on this regexp: https://stackoverflow.com/questions/5796383/insert-spaces-between-words-on-a-camel-cased-token
			propertyReference = Regex.Replace(propertyReference, "([a-z0-9_])([A-Z]+)", "$1 $2");

			return propertyReference;
		}
	}
}
