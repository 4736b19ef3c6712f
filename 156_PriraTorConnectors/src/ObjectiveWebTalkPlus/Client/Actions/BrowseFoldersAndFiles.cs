/*
 * Lets an operator pick one folder or document from the Objective ECM through a field's browse
 * window. It also lets whoever configures that field pick the starting parent item in the same
 * way. SettingDefinitions registers the visible options and three hidden text settings, and hooks
 * OnBrowseSetting to the settings' browse event. ShowBrowseDialog opens an API client, turns the
 * stored field settings into form settings with LoadSettings, shows the folder browse form with a
 * search service from CreateSearchDialogService, and writes the window position back with
 * SaveSettings. The hidden settings carry window positions and the last saved search between runs,
 * so SettingDefinitions must have run before the other methods index them.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.UI;
using PriraTor.ObjectiveEcmApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Browse folders and files
/// </summary>
internal class BrowseFoldersAndFiles : IKfiBrowse
{
    /// <summary>
    /// Setting Ids; every other method looks settings up by these strings, so they must match what
    /// SettingDefinitions registers.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";
    private const string DISPLAY_DOCUMENTS = "DisplayDocuments";
    private const string ALLOW_MULTI_SELECT = "AllowMultiSelect";
    private const string EXPAND_SEARCH_RESULTS = "ExpandSearchResults";
    private const string START_AT_PARENT_ID = "StartAtParentId";

    /// <summary>
    /// Hidden settings handed to the search dialog service, so that its window position and last
    /// saved search persist per field.
    /// </summary>
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";
    private const string LAST_SAVED_SEARCH = "LastSavedSearch";

    /// <summary>
    /// Builds a new EcmHttpClient for each dialog; each caller disposes it when its dialog closes.
    /// </summary>
    private readonly IApiClientFactory _clientFactory;

    //------------------------------------------------------------------------------------
    public BrowseFoldersAndFiles(IApiClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }
    //------------------------------------------------------------------------------------
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // These settings belong to the specific field.  e.g. each occurrence of a folder move field may have different settings

        kfi_field_settings.AddCheckBoxSetting(DISPLAY_DOCUMENTS, "Display documents", "Select to display documents", "true",
            "false", false);

        kfi_field_settings.AddCheckBoxSetting(EXPAND_SEARCH_RESULTS, "Expand search results",
            "Expands the contents of the folder or file selected on the search form when returned to the browse window", "true",
            "false", false);

        kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT, "Allow multi select",
            "Check this option to allow multiple values to be selected when browsing", "true",
            "false", false);

        // A browse-type setting: pressing its browse button raises SettingBrowsing, which
        // OnBrowseSetting handles.
        kfi_field_settings.AddBrowseSetting(START_AT_PARENT_ID, "Start At Parent ID", "Specify or select the ID of the top most item to display");

        kfi_field_settings.AddTextSetting(FORM_POSITION, "Search Form Position", "Search Form Position", ConnectorTextBoxValidations.None, "", null);
        // Hidden from the user; it only stores the serialized window position that SaveSettings
        // writes.
        kfi_field_settings[FORM_POSITION].Visible = false;

        kfi_field_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "Search Form Position", ConnectorTextBoxValidations.None, "", null);
        kfi_field_settings[SEARCH_FORM_POSITION].Visible = false;

        kfi_field_settings.AddTextSetting(LAST_SAVED_SEARCH, "Last Saved Search", "Last Saved Search", ConnectorTextBoxValidations.None, "", null);
        kfi_field_settings[LAST_SAVED_SEARCH].Visible = false;

        // The handler reacts only to START_AT_PARENT_ID and returns at once for any other browsed
        // setting.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }
    //------------------------------------------------------------------------------------
    //------------------------------------------------------------------------------------
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // ShowBrowseDialog adds nothing to hidden_values, which matches this answer.
        returns_hidden_data = false;

        return ActionResult.Success;
    }

    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
        List<string> hidden_values)
    {
        // Values are only produced through ShowBrowseDialog; a direct lookup throws
        // NotSupportedException.
        throw new NotSupportedException();
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.String;

        return ActionResult.Success;
    }
    //------------------------------------------------------------------------------------
    /// <summary>
    /// Called just before the KFI Browse dialog is displayed.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="connection_settings">Connection settings that correspond to this connector</param>
    /// <param name="kfi_field_settings">KFI field settings.</param>
    /// <param name="display_values">One or more selected values that will be displayed to the operator</param>
    /// <param name="hidden_values">One or more selected values that have some hidden data</param>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient client, out string error_msg);

            if (result != ActionResult.Success)
            {
                // Only Fail reports error_msg to the user; any other non-success result is passed
                // back without a message.
                if (result == ActionResult.Fail)
                {
                    context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)}: {error_msg}");
                }

                return result;
            }

            // The client is disposed on leaving this block, so the search service built on it must
            // not be used after the dialog returns.
            using (client)
            {
                // ectract settings
                var browse_settings = LoadSettings(context, kfi_field_settings);

                var dialog_service = CreateSearchDialogService(context, kfi_field_settings, client);

                // The form returns one string in object-ID-and-name form; a non-success result
                // returns before any setting or value is changed.
                var (action_result, invoice) = ObjectiveHelper.ShowObjectiveFolderBrowseForm(context, client, browse_settings, dialog_service, ReturnValueTypeEnum.ObjectIdNameString);            

                if (action_result != ActionResult.Success)
                    return action_result;

                // Save Browse Settings
                SaveSettings(browse_settings, kfi_field_settings);
                
                // Any earlier selection is dropped, so the list ends up holding exactly the one
                // returned string, even when AllowMultiSelect is checked.
                if (display_values.Any())
                {
                    // only one value
                    display_values.Clear();
                }

                display_values.Add(invoice);

                return ActionResult.Success;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from the form, is logged in full and reported to the
            // user in short, and the action fails.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)} Ex: {ex.Message}");

            return ActionResult.Fail;
        }
    }
    //------------------------------------------------------------------------------------
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        // The event fires for any browse setting on this field; only the parent ID setting is
        // handled here.
        if (e.CurrentSetting.Id != START_AT_PARENT_ID)
            return;
        
        var result = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out EcmHttpClient client, out string error_msg);

        if (result != ActionResult.Success)
        {
            if (result == ActionResult.Fail)
            {
                e.Context.LogUserErrorMessage($"{nameof(OnBrowseSetting)}: {error_msg}");
            }

            // Setting Cancel means the browse produces no new value for the setting.
            e.Cancel = true;
            return;
        }

        using (client)
        {
            var dialog_service = CreateSearchDialogService(e.Context, e.ActionSettings, client);

            // Fixed form settings for picking the start item: single selection, folders only, and
            // a default window position, with ParentFolderId left unset.
            FolderBrowseFormSettings browse_settings = new()
            {
                AllowMultiSelect = false,
                DisplayDocuments = false,
                FormPosition = new WindowPosition()
            };

            var (action_result, invoice) = ObjectiveHelper.ShowObjectiveFolderBrowseForm(e.Context, client, browse_settings, dialog_service, ReturnValueTypeEnum.ObjectIdNameString);            

            // This runs before the result is checked, so the window position is saved into the
            // field's FORM_POSITION whether or not the user made a choice.
            SaveSettings(browse_settings, e.ActionSettings);
            
            if (action_result == ActionResult.Success)
            {
                // The chosen object-ID-and-name string becomes the START_AT_PARENT_ID value, which
                // LoadSettings later resolves and splits.
                e.NewValue = invoice;
            }
            else
            {
                e.Cancel = true;
            }                
        }


    }

    //------------------------------------------------------------------------------------
    private static FolderBrowseFormSettings LoadSettings(IContext context, ISettings action_settings)
    {
        WindowPosition dialog_position = new();

        // An empty stored value leaves the default WindowPosition in place.
        if (!string.IsNullOrEmpty(action_settings[FORM_POSITION].Value))
        {
            dialog_position.ReadFromString(action_settings[FORM_POSITION].Value);
        }

        // context specifc settings

        string? start_at_folder_id = null;

        // Placeholders are resolved against the current context first, so the starting ID can
        // differ from one run to the next.
        var parent_folder = context.ReplacePlaceholders(action_settings[START_AT_PARENT_ID].Value);

        if (!string.IsNullOrEmpty(parent_folder))
        {
            // Only the second part of the split string is kept, as the folder ID; an empty setting
            // leaves ParentFolderId null.
            ObjectiveHelper.SplitObjectIdString(context.Logger, parent_folder, out _, out start_at_folder_id);
        }

        return new FolderBrowseFormSettings()
        {
            AllowMultiSelect = action_settings[ALLOW_MULTI_SELECT].Checked,
            DisplayDocuments = action_settings[DISPLAY_DOCUMENTS].Checked,
            ExpandSearchResults = action_settings[EXPAND_SEARCH_RESULTS].Checked,
            FormPosition = dialog_position,
            ParentFolderId = start_at_folder_id
        };
    }

    private static SearchObjectsDialogService CreateSearchDialogService(IContext context, ISettings browse_settings, EcmHttpClient client)
    {
        var windowManager = context.GetService<IWindowManager>();

        // Both wrappers read and write the given hidden setting, so those Ids must already have
        // been registered by SettingDefinitions.
        var windowPositioner = new SettingBackedWindowPositionerFactory(browse_settings[SEARCH_FORM_POSITION], windowManager);

        var savedSearchStore = new SettingBackedSavedSearchStore(browse_settings[LAST_SAVED_SEARCH], context.Logger);

        return new SearchObjectsDialogService(client, windowPositioner, savedSearchStore, context.Logger);
    }

    private static void SaveSettings(FolderBrowseFormSettings form_settings, ISettings action_settings)
    {
        // Only the window position is persisted; the check-box and parent ID settings stay as
        // configured.
        action_settings[FORM_POSITION].Value = form_settings.FormPosition.WriteToString();
    }
}
