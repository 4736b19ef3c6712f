/*
 * Looks up one business entity by ABN or ACN through the ABR XML search service and turns it into
 * a display value and a hidden value. SettingDefinitions declares three field settings and hooks a
 * browse handler that lets the designer pick property placeholders found by reflection over
 * ResponseBusinessEntity. ShowBrowseDialogAsync gets the authentication GUID and a service client
 * from the shared Connector, runs the search, and hands a found entity to FieldValuesAppender,
 * which fills both formats. Inside ShowBrowseDialogAsync, each failure path logs and returns
 * TransientFailure instead of throwing.
 */
using PriraTor.Connectors.AustralianBusinessRegister.Common;
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.AustralianBusinessRegister.Service;

namespace PriraTor.Connectors.AustralianBusinessRegister.Client.Actions
{
	internal class AbnDetailsLookupProvider : IAsyncKfiBrowse, IActionProvider
	{
		private const string SEARCH_FOR_NUMBER = "SearchForNumber";
		private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
		private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

		/// <summary>
		/// Shared connector that holds the GUID lookup and service client creation; set once in the
		/// constructor.
		/// </summary>
		private readonly Connector _connector;

		public AbnDetailsLookupProvider(Connector connector)
		{
			_connector = connector;
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(SEARCH_FOR_NUMBER, "Search For Number", "Enter the ABN or ACN number to search for");
			// The display format defaults to the ASICNumber placeholder, so an unedited field
			// shows the entity's ASIC number.
			setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{ASICNumber}\")", default, default, "{ASICNumber}");
			setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{ABN[0].identifierValue}\")");

			// The handler is raised for any browsed setting and filters by setting id itself.
			setting_definitions.SettingBrowsing += OnSettingBrowsing;

			return true;
		}

		private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
		{
			try
			{
				var id = e.CurrentSetting.Id;
				// Only the two format settings open the picker; browsing the search setting does
				// nothing here.
				if(id == DISPLAY_VALUE_FORMAT ||
					id == HIDDEN_VALUE_FORMAT)
				{
					e.Context.Logger.LogInformation("Getting all possible property names for ResponseBusinessEntity");
					// Paths come from reflection, with arrays shown as index [0] and nested
					// properties joined by dots, e.g. ABN[0].identifierValue.
					var property_names = ObjectPropertyInspector.GetObjectPlaceholderNames(typeof(ResponseBusinessEntity), "");

					if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Placeholder Names", "", property_names, (IEnumerable<string>)null, true, out var selected_property_paths, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
					{
						// Each selection is wrapped in braces and joined with spaces, then
						// appended to the current value; picking ABN[0].identifierValue and
						// ASICNumber onto an empty value gives "{ABN[0].identifierValue}
						// {ASICNumber}".
						e.NewValue += string.Join(" ", selected_property_paths.Select(item => $"{{{item}}}"));
					}
				}
			}
			catch (Exception ex)
			{
				// NewValue is assigned last, so an exception anywhere earlier leaves the setting
				// unchanged.
				e.Context.Logger.LogWarning(ex, ex.ToString());
			}
		}

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Hidden data is reported only when an output format has been entered.
			returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
			return ActionResult.Success;
		}

		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
		{
			field_type = KfiFieldTypes.Enumeration;
			return ActionResult.Success;
		}
		public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
		{
			throw new NotSupportedException();
		}

		public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
		{
			try
			{
				// Connector has already logged and shown the missing-GUID error, so this only maps
				// it to a result and leaves the lists untouched.
				if (!_connector.GetAuthenticationGuid(context, connection_settings, out var authentication_guid))
				{
					return ActionResult.TransientFailure;
				}

				// Cleared only after the GUID check passes, so a repeated browse replaces rather
				// than accumulates results.
				display_values.Clear();
				hidden_values.Clear();

				// The search text goes through the context's placeholder replacement before it is
				// sent.
				var search_value = context.ReplacePlaceholders(kfi_field_settings[SEARCH_FOR_NUMBER].Value);
				var field_values_appender = new FieldValuesAppender(context.Logger, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

				// Disposed when the method exits, including on each early return and in the catch
				// path.
				using var client = _connector.CreateServiceClient(context);

				context.Logger.LogInformation($"Executing ABR search: Method=SearchByABNv201408Async Value={search_value}");
				var search_results_response = (await client.SearchByABNv201408Async(search_value, "N", authentication_guid).ConfigureAwait(false)).ABRPayloadSearchResults.response;

				// ABR reports search errors as a ResponseException item inside a normal response,
				// not as a thrown fault, so it is checked first.
				if (search_results_response.Item is ResponseException ex)
				{
					context.Logger.LogWarning($"Search failed: Code='{ex.exceptionCode}' Description='{ex.exceptionDescription}'");
					context.LogUserErrorMessage($"Search for ABN '{search_value}' failed - {ex.exceptionDescription}");
					return ActionResult.TransientFailure;
				}

				// A found entity adds exactly one entry to each list.
				if (search_results_response.Item is ResponseBusinessEntity201408 response)
				{
					context.Logger.LogInformation($"Found business entity: ASICNumber={response.ASICNumber}");
					field_values_appender.AppendItem(response, display_values, hidden_values);
					return ActionResult.Success;
				}

				// Any other item type is treated as a failure; a null item would throw here and
				// end in the catch below.
				context.Logger.LogWarning("Unexpected response type: " + search_results_response.Item.GetType().Name);
				context.LogUserErrorMessage($"Search for ABN '{search_value}' encountered an unexpected response type");
				return ActionResult.TransientFailure;
			}
			catch (Exception ex)
			{
				// The full exception goes to the log, while the user sees only its message.
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
				return ActionResult.TransientFailure;
			}
		}
	}
}
