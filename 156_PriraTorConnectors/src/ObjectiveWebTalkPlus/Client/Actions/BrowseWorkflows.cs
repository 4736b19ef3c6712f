/*
 * Provides a single-value browse field that shows a workflow selection form and returns the chosen
 * workflow string, plus a settings browse for the object types that workflow searches use.
 * SettingDefinitions registers the visible object-types browse setting and a hidden form-position
 * setting, and hooks OnBrowseSetting to the settings' browse event. ShowBrowseDialog creates an
 * API client, turns the stored settings into WorkflowBrowseSettings through LoadSettings, copies
 * them into form settings and shows the form. Only on success does it save the position and return
 * the value. OnBrowseSetting fills the object-types setting from a document-type picker.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

internal class BrowseWorkflows : IKfiBrowse
{
    /// <summary>
    /// Key of the hidden setting that stores the form's screen position as a string, round-tripped
    /// by LoadSettings and SaveSettings.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";
    /// <summary>
    /// Key of the comma-separated list of object type names that LoadSettings splits into an array.
    /// </summary>
    private const string WORKFLOW_OBJECT_TYPES = "WorkflowObjectTypes";
    private readonly IApiClientFactory _clientFactory;

    /// <summary>
    /// Constructor for the plugin.
    /// </summary>
    public BrowseWorkflows(IApiClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddBrowseSetting(WORKFLOW_OBJECT_TYPES, "Workflow Object Types", "Specify or select the Object type to use when searching for Workflows when Browse Mode is Workflows.");
        kfi_field_settings.AddTextSetting(FORM_POSITION, "Browse Form Position", "Browse Form Position");
        kfi_field_settings[FORM_POSITION].Visible = false;

        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetFieldValues(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        List<string> display_values,
        List<string> hidden_values) => default;

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Single;
        return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var settings_result = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var error);
            // Only Error results are reported to the user; other non-success results return
            // quietly without showing a form.
            if (settings_result != ActionResult.Success)
            {
                if (settings_result == ActionResult.Error)
                    context.LogUserErrorMessage($"ShowBrowseDialog: {error}");

                return settings_result;
            }

            // The client is disposed on every exit from the try block, including when the form
            // fails or an exception is caught.
            using var client_session = client;

            // Prepare form settings
            var browse_settings = LoadSettings(kfi_field_settings);
            var settings = new WorkflowBrowseFormSettings()
            {
                FormPosition = browse_settings.FormPosition,
                WorkflowObjectTypes = browse_settings.WorkflowObjectTypes
            };

            // The position object from LoadSettings is shared with the form settings, so whatever
            // FormPosition holds afterwards is what SaveSettings writes.
            var (result, object_string) = ObjectiveHelper.ShowObjectiveWorkflowSlipForm(context, client, settings);

            if (result != ActionResult.Success)
                return result;

            // Skipped when the form fails or is cancelled, which keeps the previous stored
            // position.
            SaveSettings(browse_settings, kfi_field_settings);

            // Just one entry to return
            if (display_values.Any())
                display_values.Clear();

            // Any earlier entries were cleared, so exactly one value is returned; hidden_values
            // stays empty, as FieldReturnsHiddenData reports.
            display_values.Add(object_string);
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // Exceptions are logged with full detail and shown to the user, then reported as Error
            // rather than rethrown.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    internal void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        // Browse events for other settings are ignored and left uncancelled.
        if (e.CurrentSetting.Id == WORKFLOW_OBJECT_TYPES)
        {
            var api_result = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var client, out var error);
            if (api_result != ActionResult.Success)
            {
                if (api_result == ActionResult.Error)
                    e.Context.LogUserErrorMessage($"{nameof(OnBrowseSetting)}: {error}");

                e.Cancel = true;
                return;
            }

            using var api_session = client;

            // Prepare form settings
            var settings = new DocTypeBrowseFormSettings
            {
                BrowseMode = DocumentTypeBrowseModes.DocumentTypes,
                ExpandTopLevelNodes = true,
                FormPosition = new WindowPosition()
            };

            // Requests names only, not IDs, because the setting holds a list of type names. The
            // result replaces the setting's value rather than adding to it.
            var (result, object_string) = ObjectiveHelper.ShowDocumentTypesForm(e.Context, client, settings, ReturnValueTypeEnum.ObjectNameString);

            if (result == ActionResult.Success)
                e.NewValue = object_string;
            else
                e.Cancel = true;
        }
    }

    private static WorkflowBrowseSettings LoadSettings(ISettings action_settings)
    {
        // Position on screen
        var position = new WindowPosition();
        if (!string.IsNullOrEmpty(action_settings[FORM_POSITION].Value))
            position.ReadFromString(action_settings[FORM_POSITION].Value);

        // Object types
        string[] object_types = null;
        // An empty setting leaves object_types null. Entries are split on commas and empty ones
        // dropped, but they are not trimmed: "A,,B" gives ["A","B"], while "A, B" gives ["A","
        // B"].
        if (!string.IsNullOrEmpty(action_settings[WORKFLOW_OBJECT_TYPES].Value))
            object_types = action_settings[WORKFLOW_OBJECT_TYPES].Value?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        return new WorkflowBrowseSettings()
        {
            FormPosition = position,
            WorkflowObjectTypes = object_types
        };
    }

    /// <summary>
    /// Writes back only the position; the object types change only through the settings browse.
    /// </summary>
    private static void SaveSettings(WorkflowBrowseSettings browse_settings, ISettings action_settings)
    {
        action_settings[FORM_POSITION].Value = browse_settings.FormPosition.WriteToString();
    }
}
