/*
 * Provides a browse-style field that queries a configured API endpoint and turns each returned
 * item into a display string. SettingDefinitions declares five settings, and ShowBrowseDialogAsync
 * reads them back through the same key constants. ShowBrowseDialogAsync builds an API client from
 * the connection settings and resolves placeholders in the settings. It checks the required
 * values, sends an OData query with filter, order-by and limit, and fills display_values from the
 * results. The field reports itself as a table with no hidden data. The direct GetFieldValuesAsync
 * path always throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi;

using PriraTor.Connectors.AuthorityAltitude.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
	internal class LookupModuleEntityData : IAsyncKfiBrowse {
		private const string ENDPOINT = "Endpoint";
		private const string FILTER = "Filter";
		private const string ORDER_BY = "OrderBy";
		private const string LIMIT = "Limit";
		private const string RESULT_FORMAT = "ResultFormat";
		private readonly IClientFactory _clientFactory;
		/// <summary>
		/// These are the endpoint choices offered by the ENDPOINT list setting.
		/// </summary>
		private static readonly string[] ENDPOINTS = [
				"api/v2/applications/applications",
				"api/v2/infringements/infringements",
				"api/v2/nameregister/names/search",
				"api/v2/streetregister/searchstreets"
			];

		public LookupModuleEntityData(IClientFactory client_factory) {
			_clientFactory = client_factory ?? throw new ArgumentNullException(nameof(client_factory));
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions) {
			setting_definitions.AddListSetting(ENDPOINT, "API Endpoint", "The API endpoint to query", ConnectorEditModes.AllowTypeaheadEdit, string.Empty, ENDPOINTS);
			setting_definitions.AddTextSetting(FILTER, FILTER, "OData filter");
			setting_definitions.AddTextSetting(ORDER_BY, "Order By", "OData orderby");
			// The limit defaults to "1" and must be a positive nonzero number, so a field left
			// unchanged asks for at most one item.
			setting_definitions.AddTextSetting(LIMIT, LIMIT, "Max results to find", ConnectorTextBoxValidations.PositiveNonZeroNumbers, "1");
			// The result format has no default, and ShowBrowseDialogAsync rejects it if it is
			// still empty after placeholder replacement.
			setting_definitions.AddTextSetting(RESULT_FORMAT, "Result Format", "");

			return true;
		}

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data) {
			returns_hidden_data = false;
			return ActionResult.Success;
		}

		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type) {
			field_type = KfiFieldTypes.Table;
			return ActionResult.Success;
		}

		public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token) {
			throw new NotSupportedException();
		}

		public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token) {
			// If no client can be created, the method returns CriticalError before any setting is
			// read.
			if(!_clientFactory.CreateApiClient(context, connection_settings, out ODataQueryClient api)) {
				return ActionResult.CriticalError;
			}

			try {
				string endpoint = context.ReplacePlaceholders(kfi_field_settings[ENDPOINT].Value);
				string filter = context.ReplacePlaceholders(kfi_field_settings[FILTER].Value);
				string order_by = context.ReplacePlaceholders(kfi_field_settings[ORDER_BY].Value);
				// Unlike the other settings, the limit gets no placeholder replacement; it becomes
				// Top in the query.
				int limit = kfi_field_settings[LIMIT].ValueAsInt32(null);
				string result_format = context.ReplacePlaceholders(kfi_field_settings[RESULT_FORMAT].Value);

				// Endpoint, filter and result format are required after placeholders are replaced,
				// while order-by may be empty. Each failure is logged and shown to the user.
				if (string.IsNullOrEmpty(endpoint)) {
					context.Logger.LogWarning("Endpoint parameter must have a value");
					context.LogUserErrorMessage("Endpoint parameter must have a value.");
					return ActionResult.CriticalError;
				}
				if (string.IsNullOrEmpty(filter)) {
					context.Logger.LogWarning("Filter parameter must have a value");
					context.LogUserErrorMessage("Filter parameter must have a value.");
					return ActionResult.CriticalError;
				}
				if (string.IsNullOrEmpty(result_format)) {
					context.Logger.LogWarning("Return Format parameter must have a value");
					context.LogUserErrorMessage("Return Format parameter must have a value.");
					return ActionResult.CriticalError;
				}

				// Skip is fixed at 0, so only the first batch of up to limit items is requested.
				var query_options = new ODataQueryOptions {
					Filter = filter,
					OrderBy = order_by,
					Top = limit,
					Skip = 0,
				};

				var response = await api.QueryAsync(endpoint, query_options, cancellation_token).ConfigureAwait(false);
				// Errors from the query are written to the log only, not shown to the user, and
				// display_values keeps whatever it held before.
				if(response.Status == ApiResponseStatus.Error) {
					context.Logger.LogWarning("Query endpoint {Endpoint} failed", endpoint);
					response.Errors.ForEach(error=> { context.Logger.LogWarning(error); });
					return ActionResult.CriticalError;
				}

				context.Logger.LogInformation("Query endpoint {Endpoint} returned {Count} items", endpoint, response.ResultCount);
				// display_values is cleared only after a successful query. hidden_values is never
				// written.
				display_values.Clear();
				if(response.ResultCount > 0) {
					// The replacer is built once from result_format and reused for every item,
					// adding one display string per result in response order.
					var json_property_replacer = new JsonPathPlaceholderReplacer(context.Logger, result_format);

					foreach(var item in response.Result) {
						var value = json_property_replacer.Replace(item);
						display_values.Add(value);
					}
				}

				return ActionResult.Success;
			}
			catch(Exception ex) {
				context.Logger.LogWarning("Lookup module data failed. Ex={Exception}", ex);
				context.LogUserErrorMessage("Lookup module data failed. Exception = " + ex.Message);
				return ActionResult.CriticalError;
			}
		}
	}
}
