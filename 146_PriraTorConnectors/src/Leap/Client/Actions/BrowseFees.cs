/*
 * Lets the user pick fees for a matter from the Leap API, returning fee descriptions as display
 * values and fee ids as hidden values. The settings are a multi-select checkbox and a Matter Id
 * field, whose browse button runs a matter search and stores the id of the first item found.
 * ShowBrowseDialog resolves placeholders in the settings, creates a client and fetches the
 * matter's fees synchronously. It then shows them in a list form and maps the chosen indices back
 * to the fee list. API failures are shown to the user unless cancelled, and exceptions are logged
 * and turned into Failure.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.UI;
using PriraTor.Connectors.Leap.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	internal class BrowseFees : IKfiBrowse
	{
		/// <summary>
		/// Setting ids are the property names of BrowseFeesSettings, so the setting keys and the
		/// record's properties stay in step.
		/// </summary>
		private const string MATTER_ID = nameof(BrowseFeesSettings.MatterId);
		private const string ALLOW_MULTI_SELECT = nameof(BrowseFeesSettings.AllowMultiSelect);
		private Connector _connector;

		public BrowseFees(Connector connector)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			// This handler runs when a setting's browse button is used; only the Matter Id setting
			// does anything there.
			kfi_field_settings.SettingBrowsing += SettingsSettingBrowsing;
			kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT, "Allow Multiple Selections", "Allow multiple selections when browsing files or folders", "true", "false", true, null, null);
			kfi_field_settings.AddBrowseSetting(MATTER_ID, "Matter Id", "", ConnectorBrowseButtons.None, ConnectorEditModes.None, "", null, null);
			return true;
		}

		/// <summary>
		/// MatterId goes through ReplacePlaceholders, so the stored setting may contain
		/// placeholders that are filled in when the dialog runs.
		/// </summary>
		private static BrowseFeesSettings LoadSettings(IContext context, ISettings action_settings)
		{
			return new BrowseFeesSettings
			{
				AllowMultiSelect = action_settings[ALLOW_MULTI_SELECT].Checked,
				MatterId = context.ReplacePlaceholders(action_settings[MATTER_ID].Value)
			};
		}

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Fee ids are returned as hidden values alongside the descriptions.
			returns_hidden_data = true;
			return ActionResult.Success;
		}

		private void SettingsSettingBrowsing(object sender, SettingBrowsingEventArgs e)
		{
			// Any other setting, a client that cannot be created, or a search that fails or finds
			// nothing falls through to e.Cancel = true, leaving the value unchanged.
			if (e.CurrentSetting.Id == MATTER_ID)
			{
				if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
				{
					return;
				}

				var search = new Search<SearchSettings>(_connector, new SearchMatters());
				if (search.ShowSearchForm(e.Context, client, null, null, out var items) == ActionResult.Success && items != null && items.Any())
				{
					// Only the first item is used; if it has no MatterId, the setting becomes an
					// empty string.
					var id = items.Cast<Leap.ApiClients.Models.MatterSearchItem>().FirstOrDefault()?.MatterId;

					e.NewValue = id.HasValue ? $"{id}" : "";
					return;
				}
			}

			e.Cancel = true;
		}

		public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			throw new NotImplementedException();
		}

		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
		{
			field_type = KfiFieldTypes.Text;
			return ActionResult.Success;
		}

		public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			try
			{
				var options = LoadSettings(context, kfi_field_settings);

				if (!_connector.CreateClient(context, connection_settings, out var client))
				{
					return ActionResult.Failure;
				}

				// The async call is blocked on with GetAwaiter().GetResult(), which rethrows the
				// original exception, and the catch below handles it.
				var fees_result = client.FeesGetAsync(options.MatterId, null, null, null, null, null).GetAwaiter().GetResult();
				if (!fees_result.Success)
				{
					// A cancelled request shows no message but is still turned into its action
					// result.
					if (!fees_result.Cancelled)
					{
						context.LogUserErrorMessage(fees_result.ErrorMessage);
					}

					return fees_result.ToActionResult();
				}

				// items keeps the order of fees_result.Value, so a form index x refers to both
				// items[x] and fees_result.Value[x].
				var items = fees_result.Value.Select(x => x.CustomDescription).ToList();

				var result = context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Fee", "", items, null, options.AllowMultiSelect, out var indices, null, context.OwnerWindowHandle);

				if (result == ActionResult.Success)
				{
					// Both lists are cleared only after the form succeeds, so cancelling keeps
					// earlier values.
					display_values.Clear();
					hidden_values.Clear();

					if (options.AllowMultiSelect)
					{
						// Fees without a FeeId get an empty string, so hidden_values stays
						// aligned with display_values by position.
						var hiddenValues = indices.Select(x => fees_result.Value[x].FeeId?.ToString() ?? "");

						display_values.AddRange(indices.Select(x => items[x]));
						hidden_values.AddRange(hiddenValues);
					}
					else
					{
						display_values.Add(items[indices.First()]);
						hidden_values.Add(fees_result.Value[indices.First()].FeeId?.ToString() ?? "");
					}
				}

				return result;
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

				return ActionResult.Failure;
			}
		}
	}

	/// <summary>
	/// Holds the settings after placeholder replacement, for use by a single ShowBrowseDialog call.
	/// </summary>
	internal record BrowseFeesSettings()
	{
		public string MatterId { get; init; }

		public bool AllowMultiSelect { get; init; }
	}
}
