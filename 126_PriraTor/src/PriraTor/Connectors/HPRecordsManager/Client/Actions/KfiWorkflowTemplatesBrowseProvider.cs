using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Forms;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Browse action that opens the workflow form to set up one or more workflows and stores them
    /// in the field as a formatted string.
    /// </summary>
    internal class KfiWorkflowTemplatesBrowseProvider : KfiLocationsBrowseProvider
    {
        const string ALLOW_MULTI_SELECT_PARAM_ID = "AllowMultiSelect";
        const string LOCATION_STATUS_PARAM_ID = "LocationStatus";
        const string LOCATION_TYPE_PARAM_ID = "LocationType";
        const string LOOKUP_SELECTION_PARAM_ID = "LookupSelection";
        const string WORKFLOW_FORM_POSITION = "WorkflowFormPosition";
        const string DEFAULT_WORKFLOW_NAME_PARAM_ID = "DefaultWorkflowName";
        const string DEFAULT_WORKFLOW_TITLE_PARAM_ID = "DefaultWorkflowTitle";
        const string DEFAULT_NEXT_ASSIGNEE_PARAM_ID = "DefaultNextAssignee";
        const string LOCATION_STATUS_ACTIVE = "Active";
        const string LOCATION_STATUS_INACTIVE = "Inactive";
        const string LOCATION_STATUS_BOTH = "Both";
        const string LOCATION_TYPE_INTERNAL = "Internal";
        const string LOCATION_TYPE_EXTERNAL = "External";
        const string LOCATION_TYPE_BOTH = "Both";
        const string LOOKUP_SELECTION_ALL = "All";
        const string LOOKUP_SELECTION_FAVOURITES = "Favourites";

        /// <summary>
        /// Option lists for the location filter settings; the first items are the values shown, and
        /// each setting's default is one of them.
        /// </summary>
        static string[] LOCATION_STATUS_OPTIONS = [ LOCATION_STATUS_ACTIVE, LOCATION_STATUS_INACTIVE, LOCATION_STATUS_BOTH ];

        static string[] LOCATION_TYPE_OPTIONS = [ LOCATION_TYPE_INTERNAL, LOCATION_TYPE_EXTERNAL, LOCATION_TYPE_BOTH ];
        static readonly string[] LOOKUP_SELECTION_OPTIONS = [ LOOKUP_SELECTION_ALL, LOOKUP_SELECTION_FAVOURITES ];

        public KfiWorkflowTemplatesBrowseProvider(Connector connector)
            : base(connector)
        {
        }

        /// <summary>
        /// Registers the settings read in DoBrowse and when building location dialog options; the
        /// keys must match those lookups.
        /// </summary>
        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT_PARAM_ID, "Allow Multiple Selections", "Allow multiple selections when browsing containers or records", "True", "False", true, null, null);
            kfi_field_settings.AddListSetting(LOCATION_STATUS_PARAM_ID, "Location Status", "Select the status filter to use when browsing for locations", ConnectorEditModes.Editable, LOCATION_STATUS_BOTH, LOCATION_STATUS_OPTIONS);
            kfi_field_settings.AddListSetting(LOCATION_TYPE_PARAM_ID, "Location Type", "Select the type filter to use when browsing for locations", ConnectorEditModes.Editable, LOCATION_TYPE_BOTH, LOCATION_TYPE_OPTIONS);
            kfi_field_settings.AddListSetting(LOOKUP_SELECTION_PARAM_ID, "Lookup Selection", "The default selection to apply when browsing for locations", ConnectorEditModes.Editable, LOOKUP_SELECTION_ALL, LOOKUP_SELECTION_OPTIONS);
            kfi_field_settings.AddTextSetting(WORKFLOW_FORM_POSITION, "Workflow Form Position", "Stores the workflow form position and size");
            kfi_field_settings.AddTextSetting(DEFAULT_WORKFLOW_NAME_PARAM_ID, "Default Workflow Name", "Enter the default workflow name to show on the Workflow Form");
            kfi_field_settings.AddTextSetting(DEFAULT_WORKFLOW_TITLE_PARAM_ID, "Default Workflow Title", "Enter the default slip title to show on the Workflow Form");
            kfi_field_settings.AddTextSetting(DEFAULT_NEXT_ASSIGNEE_PARAM_ID, "Default Next Assignee", "Enter the default next assignee to show on the Workflow Form");

            // The form position is stored as a setting but hidden, as it is written by the form
            // rather than typed by the operator.
            kfi_field_settings[WORKFLOW_FORM_POSITION].Visible = false;

            return true;
        }

        protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
        {
            // The update prompt is always off here, because the whole workflow list is parsed from
            // and written back to the field.
            allow_update_prompt = false;

            // The form is disposed when the method returns, on every path.
            using var dlg = new Workflow_Form();

            var settings = new WorkflowFormSettings
            {
                PositionSetting = kfi_field_settings[WORKFLOW_FORM_POSITION],
                AllowMulti = kfi_field_settings[ALLOW_MULTI_SELECT_PARAM_ID].Checked,
                DefaultWorkflowName = kfi_field_settings[DEFAULT_WORKFLOW_NAME_PARAM_ID].Value,
                DefaultWorkflowTitle = kfi_field_settings[DEFAULT_WORKFLOW_TITLE_PARAM_ID].Value,
                DefaultNextAssignee = kfi_field_settings[DEFAULT_NEXT_ASSIGNEE_PARAM_ID].Value,
                LocationOptions = CreateLocationDialogOptions(kfi_field_settings)
            };

            // Workflows already in the field are parsed first so the form opens with them and
            // edits them in place.
            var workflows = WorkflowStartInfoParser.ParseAllFromString(context, connection.ClientProxy, field_value);
           
            // Only an OK result writes the edited workflows back; any other result escapes and the
            // field keeps its old value.
            if (dlg.ShowDialog(connection.ClientProxy, context, settings, ref workflows, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            {
                return_value = WorkflowStartInfoParser.FormatAllAsString(workflows);
                return ActionResult.OK;
            }

            return ActionResult.Escape;
        }
    }
}
