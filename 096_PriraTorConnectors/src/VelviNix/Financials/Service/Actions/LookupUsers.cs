/*
 * Turns the user list from the financials API into name/value pairs for a lookup.
 * LookupValuesAsync opens a client through the shared Connector and reads the four lookup
 * settings. When an expression is given, it is parsed and mapped into user search criteria, and
 * every matching user is fetched as one list. Each user is then rendered through the name and
 * value templates, optionally cut to the results limit. Failures become ConnectionError results,
 * and the finally block disposes the client on every exit path.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.Shared.Search.Parsing;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
	internal class LookupUsers : ILookup
	{
		/// <summary>
		/// Keys for the four lookup settings. SettingDefinitions registers them and LoadSettings
		/// reads them back, so both must use the same strings.
		/// </summary>
		private const string LOOKUP_EXPRESSION = "LookupExpression";
		private const string NAME_FORMAT = "NameFormat";
		private const string VALUE_FORMAT = "ValueFormat";
		private const string RESULTS_LIMIT = "ResultsLimit";

		/// <summary>
		/// Default templates given to RecordPlaceholderReplacer for each user when the name or
		/// value setting is left unchanged.
		/// </summary>
		private const string DEFAULT_NAME_FORMAT = "{GivenName} {FamilyName}";
		private const string DEFAULT_VALUE_FORMAT = "{UserId}";

		private readonly Connector _connector;
		/// <summary>
		/// Built once per instance and used only when a lookup expression is present, turning its
		/// text into a UserSearchFields criterion.
		/// </summary>
		private readonly SearchElementMapper<UserSearchFields> _searchElementMapper = new SearchElementMapper<UserSearchFields>(new UserSearchElementFieldMapper());
		private readonly SearchParser _searchParser = new SearchParser();

		public LookupUsers(Connector connector)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			// The expression defaults to empty, which means no filter. The limit defaults to 0,
			// which LookupValuesAsync treats as unlimited.
			setting_definitions.AddTextSetting(LOOKUP_EXPRESSION, "Lookup Expression", "Perform the lookup using the expression's criteria.", TextBoxValidations.None, "");
			setting_definitions.AddTextSetting(NAME_FORMAT, "Name Format", "Format the Lookup Name", TextBoxValidations.None, DEFAULT_NAME_FORMAT);
			setting_definitions.AddTextSetting(VALUE_FORMAT, "Value Format", "Format the Lookup Value", TextBoxValidations.None, DEFAULT_VALUE_FORMAT);
			setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit", "Specify the maximum number of results that search can return. Leave set to 0 for unlimited.", TextBoxValidations.Integer, "0");
			return true;
		}

		public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			IFinancialsClient client = null;

			try
			{
				// CreateClient reports problems through its status. A non-OK status is passed
				// straight back with its errors, and no search runs.
				var connection_result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);

				if (connection_result.Status != StatusCodes.OK)
				{
					return new LookupValuesResult(connection_result.Status, connection_result.Errors);
				}

				var settings = LoadSettings(lookup_settings);

				IReadOnlyList<IUserDetails> search_results;

				// This inner catch covers only the remote search and list gathering, so their
				// failures are logged and returned as ConnectionError before any formatting.
				try
				{
					search_results = await ExecuteUserLookupAsync(context, client, settings).ConfigureAwait(false);
					context.Logger.LogInformation($"{search_results.Count} results found");
				}
				catch (Exception ex)
				{
					context.Logger.LogWarning(ex, ex.ToString());
					return new LookupValuesResult(StatusCodes.ConnectionError, ex.Message);
				}

				if (search_results.Count == 0)
				{
					context.Logger.LogInformation("No items to return");
					return new LookupValuesResult(StatusCodes.OK, Enumerable.Empty<ILookupValue>());
				}

				// Only a positive limit trims results, so 0 or a negative value returns
				// everything. Example: 50 users with a limit of 10 gives Take(10); with a limit of
				// 80, Math.Min yields 50 and all users are returned.
				if (settings.ResultsLimit > 0)
				{
					var limit = Math.Min(search_results.Count, settings.ResultsLimit);
					var limited_items = GenerateLookupValues(search_results.Take(limit).ToList(), settings.NameFormat, settings.ValueFormat);
					context.Logger.LogInformation($"Returning {limit} items");
					return new LookupValuesResult(StatusCodes.OK, limited_items);
				}

				var search_items = GenerateLookupValues(search_results, settings.NameFormat, settings.ValueFormat);
				context.Logger.LogInformation("Returning all items");
				return new LookupValuesResult(StatusCodes.OK, search_items);
			}
			catch (Exception ex)
			{
				// Reached for failures outside the search, such as those thrown while creating the
				// client or reading settings. They map to the same ConnectionError result.
				context.Logger.LogWarning(ex, ex.ToString());
				return new LookupValuesResult(StatusCodes.ConnectionError, ex.Message);
			}
			finally
			{
				(client as IDisposable)?.Dispose();
			}
		}

		/// <summary>
		/// Reads each stored setting by key. ValueAsInt32 is given 0, the same value the Results
		/// Limit setting shows by default.
		/// </summary>
		private static LookupSettings LoadSettings(ISettings action_settings)
		{
			return new LookupSettings
			{
				LookupExpression = action_settings[LOOKUP_EXPRESSION].Value,
				NameFormat = action_settings[NAME_FORMAT].Value,
				ValueFormat = action_settings[VALUE_FORMAT].Value,
				ResultsLimit = action_settings[RESULTS_LIMIT].ValueAsInt32(0)
			};
		}

		/// <summary>
		/// An iterator, so values are built only as the caller enumerates them. One replacer is
		/// shared: its Record is swapped before both templates are applied, and RecordCount is
		/// fixed to the list size.
		/// </summary>
		private static IEnumerable<ILookupValue> GenerateLookupValues(IReadOnlyList<IUserDetails> selected_items, string name_format, string value_format)
		{
			var placeholder_replacer = new RecordPlaceholderReplacer { RecordCount = selected_items.Count() };

			foreach (var item in selected_items)
			{
				placeholder_replacer.Record = item;
				string name = placeholder_replacer.Replace(name_format);
				string value = placeholder_replacer.Replace(value_format);

				yield return new LookupValue
				{
					Name = name,
					Value = value
				};
			}
		}

		/// <summary>
		/// A null criterion is passed when the expression is empty. The whole result is gathered
		/// with ToListAsync before returning, so callers can count it and index into it.
		/// </summary>
		private async Task<IReadOnlyList<IUserDetails>> ExecuteUserLookupAsync(IContext context, IFinancialsClient client, LookupSettings lookup_settings)
		{
			ISearchElement<UserSearchFields> search_params = null;

			if (!string.IsNullOrEmpty(lookup_settings.LookupExpression))
			{
				var search_element = _searchParser.Parse(lookup_settings.LookupExpression);
				search_params = _searchElementMapper.Map(search_element);
			}

			return await client.SearchUserListAsync(search_params).ToListAsync().ConfigureAwait(false);
		}
	}
}
