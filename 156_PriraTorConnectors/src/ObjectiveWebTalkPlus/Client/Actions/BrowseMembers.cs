/*
 * Provides a single-value browse field where the user picks a group member through the injected
 * member browse handler, plus a settings browse that picks the group to start from.
 * SettingDefinitions registers a hidden position setting and a parent-ID browse setting, and hooks
 * OnBrowseSetting to the settings' browse event. ShowBrowseDialog opens an API client from the
 * connection settings and builds MemberBrowseSettings from the stored field settings via
 * LoadSettings. It then shows the handler's dialog and, only on success, writes the form position
 * back with SaveSettings. Both entry points dispose the client when they return.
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

internal partial class BrowseMembers : IKfiBrowse
{
    /// <summary>
    /// Key of a hidden text setting that holds the browse form's screen position as a string.
    /// LoadSettings reads it and SaveSettings writes it, so the dialog reopens where it was left.
    /// </summary>
    private const string POSITION_ID = "FormPosition";
    /// <summary>
    /// Key of the browse setting whose value is an object ID and name string picked in
    /// OnBrowseSetting. It sets the group the member browse starts beneath.
    /// </summary>
    private const string START_AT_PARENT_ID = "StartAtParentId";
    private readonly IMemberBrowseHandler _browseHandler;
    private readonly IApiClientFactory _clientFactory;

    public BrowseMembers(IApiClientFactory client_factory, IMemberBrowseHandler browse_handler)
    {
        _clientFactory = client_factory;
        _browseHandler = browse_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddTextSetting(POSITION_ID, "Form Position", "Form Position");
        kfi_field_settings[POSITION_ID].Visible = false;
        kfi_field_settings.AddBrowseSetting(START_AT_PARENT_ID, "Start At Parent ID", "Specify or select the ID of the top most item to display");
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;
        return true;
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Single;
        return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            // Only Error results get a user message; any other non-success result from the factory
            // is returned as is, with no dialog shown.
            var settings_result = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var error);
            if (settings_result != ActionResult.Success)
            {
                if (settings_result == ActionResult.Error)
                    context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)}: {error}");

                return settings_result;
            }

            // Disposes the client when the method exits, including on the early return below and
            // when an exception is caught.
            using var client_session = client;
            var browse_settings = LoadSettings(context, kfi_field_settings);
            var (result, user_value) = _browseHandler.ShowDialog(context, client, browse_settings);

            if (result != ActionResult.Success)
                return result;

            // Runs only after a successful dialog, so a cancelled or failed browse leaves the
            // stored position unchanged.
            SaveSettings(browse_settings, kfi_field_settings);

            // Just one entry to return
            if (display_values.Any())
                display_values.Clear();

            // The list ends with exactly the one chosen value, e.g. ["old"] becomes ["new"].
            // hidden_values is never filled, matching FieldReturnsHiddenData reporting false.
            display_values.Add(user_value);

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // Any exception is logged in full and shown to the user, then turned into an Error
            // result instead of propagating to the caller.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    internal void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        // Only the parent-ID setting is handled; browse events for other settings leave e
        // untouched.
        if (e.CurrentSetting.Id == START_AT_PARENT_ID)
        {
            var api_result = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var client, out var error);
            if (api_result != ActionResult.Success)
            {
                if (api_result == ActionResult.Error)
                    e.Context.LogUserErrorMessage($"{nameof(OnBrowseSetting)}: {error}");

                // Cancelling keeps the setting's current value when no client can be created.
                e.Cancel = true;
                return;
            }

            using var api_session = client;

            // Prepare form settings
            var settings = new GroupUserBrowseFormSettings()
            {
                BrowseMode = GroupUserBrowseModeEnum.GroupsOnly,
                FormPosition = new WindowPosition()
            };

            // Shows groups only and asks for an ID-and-name string, the form that LoadSettings
            // later splits to get the parent ID. The position is a fresh default each time and is
            // not saved.
            var (result, object_string) = ObjectiveHelper.ShowObjectiveGroupUserBrowseForm(e.Context, client, settings, ReturnValueTypeEnum.ObjectIdNameString);

            if (result == ActionResult.Success)
                e.NewValue = object_string;
            else
                e.Cancel = true;
        }
    }

    private static MemberBrowseSettings LoadSettings(
        IContext context,
        ISettings action_settings)
    {
        // Position on screen
        var position = new WindowPosition();
        if (!string.IsNullOrEmpty(action_settings[POSITION_ID].Value))
            position.ReadFromString(action_settings[POSITION_ID].Value);

        // Parent ID
        string parent_id = null;
        // Placeholders are replaced before splitting, so the stored value can be built from
        // context values. An empty result leaves parent_id null, meaning no starting group is
        // passed.
        var parent_id_setting = context.ReplacePlaceholders(action_settings[START_AT_PARENT_ID].Value);
        if (!string.IsNullOrEmpty(parent_id_setting))
            ObjectiveHelper.SplitObjectIdString(context.Logger, parent_id_setting, out var _, out parent_id);

        return new MemberBrowseSettings()
        {
            FormPosition = position,
            ParentGroupId = parent_id
        };
    }

    private static void SaveSettings(MemberBrowseSettings form_settings, ISettings action_settings)
    {
        action_settings[POSITION_ID].Value = form_settings.FormPosition.WriteToString();
    }
}
