/*
 * Runs the iManage Work search action by pairing a shared Max Results setting with an
 * ISearchHandler that supplies the type-specific settings, search types, query and display
 * properties. Each call reads MaxResults and builds a REST client through the connector with that
 * limit. Only when that succeeds is the client handed to the handler. Search failures come back as
 * results rather than exceptions. The static helpers map field names, build moniker patterns and
 * add wildcard or quote syntax to filter values.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
	internal class SearchAction : ISearch
	{
		private readonly Connector _connector;
		private readonly ISearchHandler _searchHandler;

		/// <summary>
		/// Key for the maximum result count in the search settings, used both when the setting is
		/// declared and when it is read back.
		/// </summary>
		private const string MAX_RESULTS = "MaxResults";

		public SearchAction(Connector connector, ISearchHandler search_handler)
		{
			_connector = connector;
			_searchHandler = search_handler;
		}

		public bool SettingDefinitions(IContext context, ISettings search_settings)
		{
			search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.NumbersOnly, "200");
			
			// The connector-wide setting is added first, then the handler appends its own settings
			// to the same collection.
			_searchHandler.AppendSettingDefinitions(search_settings);

			return true;
		}

		private SearchSettings LoadSearchSettings(ISettings action_settings)
		{
			// 200 is passed as the default, the same value the setting is declared with.
			return new SearchSettings
			{
				MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
			};
		}


		static public ProfileSearchFields GetProfileSearchField(string field)
		{
			// Upper-casing makes the match case-insensitive, so "docNumber" gives DocumentNumber;
			// any unrecognised name falls back to Description instead of failing.
			var field_to_match = field.ToUpper();
			switch (field_to_match)
			{
				case "NAME":
					return ProfileSearchFields.Name;
				case "DESCRIPTION":
					return ProfileSearchFields.Description;
				case "CUSTOMPROPERTY1":
					return ProfileSearchFields.CustomProperty1;
				case "CUSTOMPROPERTY2":
					return ProfileSearchFields.CustomProperty2;
				case "DOCNUMBER":
					return ProfileSearchFields.DocumentNumber;
				case "OBJECTID":
					return ProfileSearchFields.ObjectId;
				default:
					return ProfileSearchFields.Description;
			}
		}

		/// <summary>
		/// Pattern matching the node ids (serialised monikers) of one folder item type, with or
		/// without a client id, e.g. "type=Document&amp;objectid=...".
		/// </summary>
		static public string GetFolderItemGlobalIdRegex(FolderItemTypes type)
		{
			var prefix = new FolderItemMoniker(type, "").Serialise();
			// The escaped prefix is followed by an id containing no '&' and an optional trailing
			// clientid pair, anchored at both ends so ids of other item types do not match.
			return "^" + System.Text.RegularExpressions.Regex.Escape(prefix) + "[^&]*(&clientid=[^&]*)?$";
		}

		static public string ApplyOperators(FilterOperators filter, string exp, bool exact_phrase_match)
		{
			// For "abc": Contains gives "*abc*", StartsWith "abc*", EndsWith "*abc"; EqualTo stays
			// "abc" unless exact_phrase_match wraps it as "\"abc\"". Any other operator returns
			// the value unchanged.
			switch (filter)
			{
				case FilterOperators.Contains:
					return $"*{exp}*";
				case FilterOperators.StartsWith:
					return $"{exp}*";
				case FilterOperators.EndsWith:
					return $"*{exp}";
				case FilterOperators.EqualTo:
					StringBuilder b = new StringBuilder(exp);
					if (exact_phrase_match)
					{
						b.Insert(0, '\"');
						b.Append('\"');
					}
					return b.ToString();
			}
			return exp;
		}

		public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
		{
			var settings = LoadSearchSettings(search_settings);

			var status = _connector.CreateClient(context, connection_settings, client_authorisation, out IRestClient client, out string message, settings.MaxResults);
			if (status != StatusCodes.Success)
			{
				return new GetSearchTypesResult(status, message);
			}

			// The handler receives a cache built from the client's connection info and wrapped
			// together with the client and logger, and uses it to describe the search types.
			var cache = new InMemoryDatabasePropertyCache(client.GetConnectionInfo());
			var database_property_cache = new ReadThroughDatabasePropertyCache(context.Logger, client, cache);
			return await _searchHandler.GetSearchTypesAsync(context, database_property_cache, search_settings, cancellation_token).ConfigureAwait(false);
		}

		async public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
		{
			try
			{
				var settings = LoadSearchSettings(search_settings);

				var status = _connector.CreateClient(context, connection_settings, client_authorisation, out IRestClient client, out string message, settings.MaxResults);
				if (status != StatusCodes.Success)
				{
					return new SearchNodesResult(status, message);
				}

				// A non-null error means the handler's search failed; it is returned unchanged,
				// before any display properties are fetched.
				var (nodes, error) = await _searchHandler.Search(context, client, search_settings, settings.MaxResults, search_query, cancellation_token).ConfigureAwait(false);
				if (error != null)
				{
					return error;
				}

				var cache = new InMemoryDatabasePropertyCache(client.GetConnectionInfo());
				var database_property_cache = new ReadThroughDatabasePropertyCache(context.Logger, client, cache);

				var node_properties = await _searchHandler.GetDisplayPropertiesAsync(database_property_cache, cancellation_token).ConfigureAwait(false);

				return new SearchNodesResult(StatusCodes.Success, node_properties, nodes);
			}
			catch (ApiException ex)
			{
				// API failures keep their service status code, and every other exception is
				// reported as UnexpectedFailure by the general catch below.
				context.Logger.LogWarning(ex, ex.ToString());
				return new SearchNodesResult(ex.GetServiceStatusCode(), ex.Message);
			}
			catch (Exception error)
			{
				context.Logger.LogWarning(error, error.ToString());
				return new SearchNodesResult(StatusCodes.UnexpectedFailure, error.Message);
			}
		}
	}
}
