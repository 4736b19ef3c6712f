using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Pages;
using PriraTor.WebApps.Pages.Indexing;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Norvetra.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core.SettingsUI.Controls;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
	/// <summary>
	/// Browse for page list and select one to send to PPS.
	/// </summary>
	public class PageBrowse : IAsyncKfiBrowse
	{
		private readonly Connector _connector;

		#region IActionProvider Members

		/// <summary>
		/// Construct default object
		/// </summary>
		/// <param name="connector">connector object</param>
		public PageBrowse(Connector connector)
		{
			_connector = connector;
		}


		/// <summary>
		/// Configure action specific settings by adding them to the given setting collection.
		/// In here it is also possible to call provided methods on the action to dynamically configure new settings
		/// </summary>
		/// <param name="context">action context containing Logger and API context instances</param>
		/// <param name="setting_definitions">action setting definitions / configuration</param>
		/// <returns>success</returns>
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			//Add common settings
			setting_definitions.AddBrowseWindowSettings();

			return true;
		}


		/// <summary>
		/// Load the Browse Options from the KFI field settings
		/// </summary>
		/// <param name="kfi_field_settings">the KFI field settings</param>
		/// <returns>KFI field options</returns>
		private static PageBrowseOptions LoadBrowseOptions(ISettings kfi_field_settings)
		{
			return new PageBrowseOptions()
			{
				BrowseWindowSettings = kfi_field_settings.LoadBrowseWindowSettings()
			};
		}


		/// <summary>
		/// get a value indicating whether our data returned in the display value list will have any hidden data
		/// </summary>
		/// <param name="context">the action context</param>
		/// <param name="connection_settings">the connection settings</param>
		/// <param name="kfi_field_settings">the KFI field settings</param>
		/// <param name="returns_hidden_data">out parmeter indicating whether we return hidden data</param>
		/// <returns><see cref="ActionResult"/></returns>
		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Only the serialised page moniker goes into the display value, so no hidden values
			// are ever produced.
			returns_hidden_data = false;

			return ActionResult.Success;
		}


		/// <summary>
		/// Get the KFI field data type
		/// </summary>
		/// <param name="context"> action context containing Logger and API context instances</param>
		/// <param name="connection_settings">the connection settings</param>
		/// <param name="kfi_field_settings">the KFI field settings</param>
		/// <param name="field_type">OUT the KFI field data type</param>
		/// <returns><see cref="ActionResult"/></returns>
		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
		{
			// The stored value is the serialised moniker text, so the field is declared as a
			// string.
			field_type = KfiFieldTypes.KfiFieldTypeString;

			return ActionResult.Success;
		}
		
		#endregion

		#region IAsyncKfiBrowse Members

		/// <summary>
		/// Perform Browse action to locate a value
		/// </summary>
		/// <param name="context">The action context containing Logger and API context instances</param>
		/// <param name="connection_settings">The configured KFI setting values collection (that is associated on Connection Settings requirement)</param>
		/// <param name="kfi_field_settings">The configured KFI setting values collection</param>
		/// <param name="display_values">KFI document field displayed data (ie.value to display). Collection must contain at least 1 element</param>
		/// <param name="hidden_values">KFI document field hidden data (ie.additional data to store). Collection can be empty or must contain at least 1 element</param>
		/// <param name="cancellation_token">Allow operation to cancel. Also provides access to underlying UI control</param>
		/// <returns>Action result</returns>
		public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
		{
			try
			{
				// Connection settings are loaded again on every browse, so the latest
				// configuration is used each time.
				ConnectionOptions connection_options = Connector.LoadConnectionOptions(context, connection_settings);
				// If the client cannot be created, the workflow is aborted instead of opening an
				// empty browse window.
				if(!_connector.CreateClient(context, connection_options, out var client))
				{
					return Task.FromResult((ActionResult) ReturnCode.ActionAbortWorkflow);
				}


				PageBrowseOptions browse_options = LoadBrowseOptions(kfi_field_settings);

				// The current field value, or null if there is none, is passed so the window can
				// start from the existing selection.
				string? value_to_lookup_on = display_values.FirstOrDefault();

				// Both DFA and RIA page types are offered in the same browse window.
				NorvetraBrowseWindowMediator window_mediator = new NorvetraBrowseWindowMediator(context.Logger, client, BrowseTypes.DFA_PAGE, BrowseTypes.RIA_PAGE);

				IndexingPage? selected_item = context.ShowBrowseWindow<IndexingPage>(window_mediator, value_to_lookup_on, browse_options.BrowseWindowSettings);
				if(selected_item != null)
				{
					// The field stores a serialised id and name pair rather than the plain page
					// name, so readers of this field have to deserialise it.
					var selected_batch = new ItemMonikerString()
					{
						Id = selected_item.Id,
						Name = selected_item.Name
					};

					context.Logger.LogInformation("Item returned = " + selected_batch.Id);

					// The list is cleared first so the selected page becomes the only display
					// value, as the interface expects.
					display_values.Clear();
					display_values.Add(selected_batch.Serialise());

					return Task.FromResult((ActionResult)ReturnCode.Success);
				}
				else
				{
					// A null selection means the user closed the window without picking a page;
					// this is reported as user input aborted, not as a failure.
					return Task.FromResult((ActionResult)ReturnCode.UserInputAborted);
				}
			}
			catch(Exception ex)
			{
				// Any exception is logged, shown to the user, and turned into a workflow abort, so
				// the task never ends in a faulted state.
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
				return Task.FromResult((ActionResult)ReturnCode.ActionAbortWorkflow);
			}
		}


		/// <summary>
		/// Perform get field values on a KFI batch field
		/// </summary>
		/// <param name="context">The action context containing Logger and API context instances</param>
		/// <param name="connection_settings">The configured KFI setting values collection (that is associated on Connection Settings requirement)</param>
		/// <param name="kfi_field_settings">The configured KFI setting values collection</param>
		/// <param name="display_values">OUT KFI document field displayed data (ie.value to display). Collection must contain at least 1 element</param>
		/// <param name="hidden_values">OUT KFI document field hidden data (ie.additional data to store). Collection can be empty or must contain at least 1 element</param>
		/// <param name="cancellation_token">Allow operation to cancel</param>
		/// <returns>Action result</returns>
		public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
		{
			// Nothing is looked up here; the lists are left as they were passed in.
			return Task.FromResult((ActionResult)ReturnCode.Success);
		}

		#endregion
	}
}
