/*
 * Lets an operator pick one keyword from an Objective ECM keyword library through a field's browse
 * window. It also lets whoever configures the field pick the starting item with the same keyword
 * form. SettingDefinitions registers the parent ID browse setting and a hidden form-position
 * setting, and hooks OnBrowseSetting to the browse event. ShowBrowseDialog opens an API client,
 * reads the stored settings through LoadSettings, shows the keyword form limited to the configured
 * library, and stores the window position with SaveSettings.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

/// <summary>
/// Browse Keywords
/// </summary>
internal class BrowseKeywords : IKfiBrowse
{
    /// <summary>
    /// Ids of this field's settings; SettingDefinitions registers them and the other methods index
    /// the settings by them.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";
    private const string START_AT_PARENT_ID = "StartAtParentId";

    private readonly IApiClientFactory _clientFactory;

    //------------------------------------------------------------------------------------
    public BrowseKeywords(IApiClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }
    //------------------------------------------------------------------------------------
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // These settings belong to the specific field.  e.g. each occurrence of a folder move field may have different settings

        kfi_field_settings.AddBrowseSetting(START_AT_PARENT_ID, "Start At Parent ID", "Specify or select the ID of the top most item to display");

        kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "Form Position", ConnectorTextBoxValidations.None, "", null);
        // Hidden from the user; it only holds the serialized window position that SaveSettings
        // writes.
        kfi_field_settings[FORM_POSITION].Visible = false;

        // The handler acts only on START_AT_PARENT_ID and returns at once for any other setting.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }
    //------------------------------------------------------------------------------------
    //------------------------------------------------------------------------------------
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // ShowBrowseDialog never fills hidden_values, which matches this answer.
        returns_hidden_data = false;

        return ActionResult.Success;
    }

    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
        List<string> hidden_values)
    {
        // Values come only from ShowBrowseDialog; a direct lookup throws NotSupportedException.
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
                // Only Fail reports error_msg to the user; any other non-success result is
                // returned silently.
                if (result == ActionResult.Fail)
                {
                    context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)}: {error_msg}");
                }

                return result;
            }

            // The client is disposed when this block ends, after the keyword form has closed.
            using (client)
            {
                // ectract settings
                var browse_settings = LoadSettings(context, kfi_field_settings);

                // KeywordLibraryId comes from the split START_AT_PARENT_ID value and is null when
                // that setting is empty; ShowLibraries is off here but on in OnBrowseSetting.
                KeywordBrowseFormSettings keyword_browse_settings = new()
                {
                    FormPosition = browse_settings.FormPosition,
                    KeywordLibraryId = browse_settings.KeywordLibraryId,
                    ShowLibraries = false
                };

                var (action_result, keyword) = ObjectiveHelper.ShowObjectiveKeywordBrowseForm(context, client, keyword_browse_settings);

                // A non-success result returns before the position is saved or the values list is
                // touched.
                if (action_result != ActionResult.Success)
                    return action_result;

                // Save Browse Settings
                SaveSettings(browse_settings, kfi_field_settings);

                // Add single select
                display_values.Clear();

                // The list is cleared unconditionally just above, so it ends up holding only this
                // keyword.
                display_values.Add(keyword);

                return ActionResult.Success;
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged in full, shown to the user in short, and turned into a
            // failed result.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)} Ex: {ex.Message}");

            return ActionResult.Fail;
        }
    }
    //------------------------------------------------------------------------------------
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        // The event fires for any browse setting on this field; only the parent ID setting is
        // handled.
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
            // No KeywordLibraryId is given and no stored position is read; unlike the folder
            // browser, this handler saves no window position afterwards.
            KeywordBrowseFormSettings browse_settings = new()
            {
                FormPosition = new WindowPosition(),
                ShowLibraries = true
            };

            var (action_result, keyword) = ObjectiveHelper.ShowObjectiveKeywordBrowseForm(e.Context, client, browse_settings);                        
            
            if (action_result == ActionResult.Success)
            {
                // The returned string becomes the START_AT_PARENT_ID value that LoadSettings later
                // resolves and splits.
                e.NewValue = keyword;
            }
            else
            {
                e.Cancel = true;
            }                
        }


    }

    //------------------------------------------------------------------------------------
    private static KeywordBrowseSettings LoadSettings(IContext context, ISettings action_settings)
    {
        WindowPosition dialog_position = new();

        // An empty stored value leaves the default WindowPosition in place.
        if (!string.IsNullOrEmpty(action_settings[FORM_POSITION].Value))
        {
            dialog_position.ReadFromString(action_settings[FORM_POSITION].Value);
        }

        string? start_at_library_id = null;

        // Placeholders are resolved against the current context first, so the library can differ
        // from one run to the next.
        var parent_folder = context.ReplacePlaceholders(action_settings[START_AT_PARENT_ID].Value);

        if (!string.IsNullOrEmpty(parent_folder))
        {
            // Only the second part of the split string is kept, as the library ID; an empty
            // setting leaves it null.
            ObjectiveHelper.SplitObjectIdString(context.Logger, parent_folder, out _, out start_at_library_id);
        }

        return new KeywordBrowseSettings()
        {
            FormPosition = dialog_position,
            KeywordLibraryId = start_at_library_id
        };
    }
    //------------------------------------------------------------------------------------
    private static void SaveSettings(KeywordBrowseSettings browse_settings, ISettings action_settings)
    {
        // Only the window position is persisted; the parent ID setting stays as configured.
        action_settings[FORM_POSITION].Value = browse_settings.FormPosition.WriteToString();
    }
}
