/*
 * Implements the search handler for custom attribute lookups. It declares the attribute number and
 * an optional parent name setting, and offers one search type whose Name field supports only
 * StartsWith. It then turns the REST reply into leaf search nodes. Search rejects a missing or
 * non-positive attribute number, sends the first filter's value as the query and sorts the results
 * by description. The node property keys Id and Description match those from
 * GetDisplayPropertiesAsync.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    class SearchCustomAttributes : ISearchHandler
    {
		private const string CUSTOM_ATTRIBUTE_NUMBER = "CustomAttributeNumber";
		private const string PARENT_CUSTOM_ATTRIBUTE_NAME = "ParentCustomAttributeName";

		public void AppendSettingDefinitions(ISettings action_settings)
		{
			action_settings.AddTextSetting(CUSTOM_ATTRIBUTE_NUMBER, "Custom attribute number", "Specify the custom attribute, between 1 and 30, to lookup", TextBoxValidations.NumbersOnly, "1");
			action_settings.AddTextSetting(PARENT_CUSTOM_ATTRIBUTE_NAME, "Restrict view using parent attribute name", "Filter customer attributes by parent value, or leave blank", TextBoxValidations.None, "");
		}

		private CustomAttributesSearchSettings LoadSettings(ISettings action_settings)
		{
			// The -1 default lies below every accepted number, so an unset attribute number is
			// rejected in Search; the parent name is passed on as entered.
			return new CustomAttributesSearchSettings
			{
				CustomAttributeNumber = action_settings[CUSTOM_ATTRIBUTE_NUMBER].ValueAsInt32(-1),
				ParentCustomAttributeName = action_settings[PARENT_CUSTOM_ATTRIBUTE_NAME].Value
			};
		}

		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
		{
			var project_search_type = new SearchType("Custom Attributes", "Custom Attributes");
			// Only this one field with StartsWith is offered, so Search sends the first filter's
			// value as the query without adding wildcards.
			project_search_type.Fields.Add(new SearchField("Name", "Name", new[] { FilterOperators.StartsWith }));

			return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new SearchType[] { project_search_type }));
		}

		public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
		{
			var node_properties = new List<NodeProperty>() {
						new NodeProperty("Id", "Id", NodePropertyTypes.None),
						new NodeProperty("Description", "Description", NodePropertyTypes.None)
					} ;

			return Task.FromResult((IEnumerable<NodeProperty>)node_properties);
		}

		public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
		{
			var settings = LoadSettings(action_settings);

			// This check runs before any REST call. The failure is logged and returned as the
			// second tuple element with null nodes, and SearchNodesAsync hands it straight back.
			if (settings.CustomAttributeNumber <= 0)
			{
				context.Logger.LogWarning("Custom attribute number is required to lookup custom attributes");

				return (null, new SearchNodesResult(StatusCodes.UnexpectedFailure, "Custom attribute number is required to lookup custom attributes"));
			}

			// With no filters the query is null; any filters after the first are ignored.
			var query_params = new CustomsQueryParams
			{
				Query = search_query.Filters.FirstOrDefault()?.Value
			};

			var reply = await client.SearchCustomAttributesAsync(settings.CustomAttributeNumber, query_params, settings.ParentCustomAttributeName, cancellation_token).ConfigureAwait(false);

			// Results are ordered by Description, which also becomes the node name. The query is
			// deferred, so sorting and projection run only when the caller enumerates the nodes.
			var nodes = reply.Data
				.OrderBy(attribute => attribute.Description)
				.Select(attribute => new SearchNode
				{
					Id = attribute.Id,
					IsContainer = false,
					Name = attribute.Description,
					HasChildren = false,
					Properties = new Dictionary<string, string>()
						{
							{ "Id", attribute.Id },
							{ "Description", attribute.Description },
						}
				});

			return (nodes, null);
		}
	}
}
