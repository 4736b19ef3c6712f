/*
 * Lets the user pick one or more values of DocTypeIdEnum from a list form and writes the chosen
 * enum names into display_values. Defining and loading the field's settings is handed to
 * BrowseSettingsManager. ShowBrowseDialog loads those settings and passes their multi-select flag
 * to ChooseDocType. Any exception is logged and reported to the user, and the dialog then returns
 * Failure.
 */
using PriraTor.Connectors.Leap.ApiClients.Models.DocumentCreate;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	internal class BrowseDocTypes : IKfiBrowse
	{
		public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
		}

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Only display values are produced here, so the field reports no hidden data.
			returns_hidden_data = false;
			return ActionResult.Success;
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
				var settings = BrowseSettingsManager.LoadSettings(context, kfi_field_settings);

				// ChooseDocType is internal and static, so it can be called without a
				// BrowseDocTypes instance.
				return ChooseDocType(context, settings.AllowMultiSelect, display_values, hidden_values);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

				return ActionResult.Failure;
			}
		}

		internal static ActionResult ChooseDocType(IContext context, bool allow_multi_select, List<string> display_values, List<string> hidden_values)
		{
			// modes and modeNames come from the same enum list in the same order, so an index
			// returned by the form, such as 2, maps back to modes[2].
			var modes = Enum.GetValues(typeof(DocTypeIdEnum)).Cast<DocTypeIdEnum>().ToList();
			var modeNames = modes.Select(x => Enum.GetName(typeof(DocTypeIdEnum), x)).ToList();
			var result = context.GetService<IFormTools>().ShowChooseFromListForm("Choose a Doc Type", "", modeNames, null, false, out var indices, null, context.OwnerWindowHandle);
			if (result == ActionResult.Success)
			{
				// The list is cleared only on success, so a cancelled form leaves the earlier
				// values in place.
				display_values.Clear();
				if (allow_multi_select)
				{
					// Interpolating an enum value yields its name, the same text that was shown in
					// the list.
					var values = indices.Select(x => $"{modes[x]}");
					display_values.AddRange(values);
				}
				else {
					// In single-select mode only the first returned index is used.
					var value = $"{modes[indices.First()]}";
					display_values.Add(value);
				}
			}

			return result;
		}
	}
}
