using System;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Connectors.HPRecordsManager.Forms;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions;

/// <summary>
/// Shows the record action form, reusing location browse options from the base provider, and
/// remembers the user's choices in hidden settings.
/// </summary>
internal class KfiRecordActionsBrowseProvider : KfiLocationsBrowseProvider, IKfiBrowse
{
	private const string LOCATION_STATUS_PARAM_ID = "LocationStatus";
	private const string LOCATION_TYPE_PARAM_ID = "LocationType";
	private const string LOOKUP_SELECTION_PARAM_ID = "LookupSelection";
	private const string LAST_RECORD_ACTION = "LastRecordAction";
	private const string RECORD_ACTION_FORM_POSITION = "RecordActionFormPosition";
	private const string PAST_RECORD_ACTIONS = "PastRecordActions";
	private const string LOCATION_STATUS_ACTIVE = "Active";
	private const string LOCATION_STATUS_INACTIVE = "Inactive";
	private const string LOCATION_STATUS_BOTH = "Both";
	private static string[] LOCATION_STATUS_OPTIONS = [LOCATION_STATUS_ACTIVE, LOCATION_STATUS_INACTIVE, LOCATION_STATUS_BOTH];
	private const string LOCATION_TYPE_INTERNAL = "Internal";
	private const string LOCATION_TYPE_EXTERNAL = "External";
	private const string LOCATION_TYPE_BOTH = "Both";
	private static string[] LOCATION_TYPE_OPTIONS = [LOCATION_TYPE_INTERNAL, LOCATION_TYPE_EXTERNAL, LOCATION_TYPE_BOTH];
	private const string LOOKUP_SELECTION_ALL = "All";
	private const string LOOKUP_SELECTION_FAVOURITES = "Favourites";
	private static readonly string[] LOOKUP_SELECTION_OPTIONS = [LOOKUP_SELECTION_ALL, LOOKUP_SELECTION_FAVOURITES];

	public KfiRecordActionsBrowseProvider(Connector connector)
		: base(connector)
	{
	}

	#region IKfiBrowse implementation

	public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		kfi_field_settings.AddListSetting(LOCATION_STATUS_PARAM_ID, "Location Status",
			"Select the status filter to use when browsing for locations", ConnectorEditModes.Dropdown, "Both", LOCATION_STATUS_OPTIONS);
		kfi_field_settings.AddListSetting(LOCATION_TYPE_PARAM_ID, "Location Type",
			"Select the type filter to use when browsing for locations", ConnectorEditModes.Dropdown, "Both", LOCATION_TYPE_OPTIONS);
		kfi_field_settings.AddListSetting(LOOKUP_SELECTION_PARAM_ID, "Lookup Selection",
			"The default selection to apply when browsing for locations", ConnectorEditModes.Dropdown, LOOKUP_SELECTION_ALL, LOOKUP_SELECTION_OPTIONS);
		kfi_field_settings.AddTextSetting(LAST_RECORD_ACTION, "Last Record Action",
			"Stores the last selected record action on the record action form", null);
		kfi_field_settings.AddTextSetting(RECORD_ACTION_FORM_POSITION, "Record Action Form Position",
			"Stores the record action form position and size", null);
		kfi_field_settings.AddTextSetting(PAST_RECORD_ACTIONS, "Past Record Actions",
			"Stores the previous record actions on the record action form", null);

		// These three settings hold state written back after each browse, so they are hidden from
		// the settings dialog.
		kfi_field_settings[LAST_RECORD_ACTION].Visible = false;
		kfi_field_settings[RECORD_ACTION_FORM_POSITION].Visible = false;
		kfi_field_settings[PAST_RECORD_ACTIONS].Visible = false;

		return true;
	}


	protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Common.Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
	{
		using var form = new RecordAction_Form();

		var options = new RecordActionFormSettings
		{
			PositionSetting = kfi_field_settings[RECORD_ACTION_FORM_POSITION],
			LastRecordAction = kfi_field_settings[LAST_RECORD_ACTION].Value,
			PastRecordActions = kfi_field_settings[PAST_RECORD_ACTIONS].Value.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToArray(),
			LocationOptions = CreateLocationDialogOptions(kfi_field_settings),
		};

		// On cancel the remembered settings are left untouched.
		if (form.ShowDialog(context, connection.ClientProxy, options, context.OwnerWindowHandle, out return_value) != DialogResult.OK)
			return ActionResult.Cancel;

		// The form may update options, so its values are written back to persist the last and past
		// actions for the next browse.
		kfi_field_settings[LAST_RECORD_ACTION].Value = options.LastRecordAction;
		kfi_field_settings[PAST_RECORD_ACTIONS].Value = string.Join(",", options.PastRecordActions.SurroundWithQuotes("\""));

		update_prompt_message = "Existing Record Action Value Detected";

		// Allows a prompt before overwriting an existing field value, using the message set above.
		allow_update_prompt = true;

		return ActionResult.Success;
	}

	#endregion
}
