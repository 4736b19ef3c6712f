/*
 * Implements the search handler for document classes, optionally restricted to the sub classes of
 * a named parent class. It declares the parent name setting, offers a single search type whose
 * Name field supports only StartsWith, and maps each returned class to a leaf search node sorted
 * by description. Unlike the custom attribute handler, Search has no required setting and never
 * returns an error result.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    class SearchDocumentClasses : ISearchHandler
    {
		private const string PARENT_DOCUMENT_CLASS_NAME = "ParentDocumentClassName";

		public void AppendSettingDefinitions(ISettings action_settings)
		{
			// A blank value means classes are searched without restricting them to a parent.
			action_settings.AddTextSetting(PARENT_DOCUMENT_CLASS_NAME, "Parent document class name", "Enter the name of the parent class to get sub classes, or leave blank", TextBoxValidations.None, "");
		}

		private DocumentClassesSearchSettings LoadSettings(ISettings action_settings)
		{
			return new DocumentClassesSearchSettings
			{
				ParentDocumentClassName = action_settings[PARENT_DOCUMENT_CLASS_NAME].Value,
			};
		}

		public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
		{
			var project_search_type = new SearchType("Document Classes", "Document Classes");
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

			// Only the first filter's value is used as the query; it is null when the search query
			// has no filters.
			var query_params = new ClassesQueryParams
			{
				Query = search_query.Filters.FirstOrDefault()?.Value
			};

			IEnumerable<Class> items;
			
			// Null and empty parent names both reach the client as an empty string; any other
			// value is passed so that its sub classes are returned.
			if (string.IsNullOrEmpty(settings.ParentDocumentClassName))
			{
				var reply = await client.SearchClassesAsync(query_params, "", cancellation_token).ConfigureAwait(false);
				items = reply.Data;
			}
			else
			{
				var reply = await client.SearchClassesAsync(query_params, settings.ParentDocumentClassName, cancellation_token).ConfigureAwait(false);
				items = reply.Data;
			}
			
			// Each class becomes a non-container node named by its description. Its Id and
			// Description properties match the columns from GetDisplayPropertiesAsync, and the
			// sort runs lazily when the nodes are enumerated.
			var nodes = items
				.OrderBy(document_class => document_class.Description)
				.Select(document_class => new SearchNode
				{
					Id = document_class.Id,
					IsContainer = false,
					Name = document_class.Description,
					HasChildren = false,
					Properties = new Dictionary<string, string>()
						{
							{ "Id", document_class.Id },
							{ "Description", document_class.Description },
						}
				});

			return (nodes, null);
		}
	}
}
