/*
 * Supplies a browse-only field whose value is picked in a Quick Add Profile dialog.
 * SettingDefinitions registers a hidden FormPosition text setting, and LoadSettings hands that
 * setting object, not its text, to the dialog. Values come only through ShowBrowseDialog. It
 * creates an ECM client, runs the browse and writes the chosen profile into display_values. The
 * field is declared single-valued with no hidden data.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

internal class ChooseQuickAddProfileProvider : IKfiBrowse
{
    private const string FORM_POSITION = "FormPosition";

    private readonly IClientConnector _connector;

    public ChooseQuickAddProfileProvider(IClientConnector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // Hidden so it is not edited directly; the whole ISetting is passed to the browse dialog
        // below.
        kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", string.Empty);

        kfi_field_settings[FORM_POSITION].Visible = false;

        return true;
    }

    private static ChooseQuickAddProfileProviderSettings LoadSettings(ISettings action_settings)
    {
        return new()
        {
            FormPosition = action_settings[FORM_POSITION]
        };
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Only display_values is filled by ShowBrowseDialog; hidden_values is left untouched,
        // matching this false.
        returns_hidden_data = false;

        return ActionResult.Success;
    }

    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        List<string> display_values, List<string> hidden_values)
    {
        // Listing values without the dialog is not offered; callers get an exception here.
        throw new NotSupportedException();
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.SSingle;

        return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, List<string> display_values,
        List<string> hidden_values)
    {
        try
        {
            if (!_connector.CreateClient(context, connection_settings, out IEcmClient client))
                return ActionResult.Error;

            ChooseQuickAddProfileProviderSettings settings = LoadSettings(kfi_field_settings);

            context.Logger.LogInformation("Executing BrowseQuickAddProfiles");

            var browseResult = Utilities.BrowseQuickAddProfiles(context, client, "Quick Add Profiles",
                context.OwnerWindowHandle, settings.FormPosition);

            if (browseResult.Success)
            {
                // Cleared first so the list holds exactly the one chosen profile; an earlier entry
                // is replaced rather than appended to.
                display_values.Clear();
                display_values.Add(browseResult.Value);
                return ActionResult.Success;
            }

            context.LogUserErrorMessage(browseResult.ErrorMessage);

            // A failed browse is reported to the user but returns Continue, not Error; only a
            // client creation failure or an exception yields Error.
            return ActionResult.Continue;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

            return ActionResult.Error;
        }
    }
}
