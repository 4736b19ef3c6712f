using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Library;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions;

/// <summary>
/// Lets the user browse for a record and returns its number as the field value.
/// </summary>
internal class KfiRecordsBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
{
	private const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";

	public KfiRecordsBrowseProvider(Connector connector)
		: base(connector)
	{
	}

	public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT_PARAM_ID, "Allow Multiple Selections",
			"Allow multiple selections when browsing containers or records", "True", "False", true);
		return true;
	}

	protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Common.Connection connection,
		string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
	{
		var searchObject = connection.ClientProxy.BrowseRecords(owner_window: context.OwnerWindowHandle);
		if (searchObject is null)
			return ActionResult.Cancel;

		return_value = searchObject.Number;
		update_prompt_message = "Existing Record Value Detected";
		// The update prompt is only allowed when Allow Multiple Selections is checked; the browse
		// itself always returns a single record number.
		allow_update_prompt = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked;
		return ActionResult.Success;
	}
}
