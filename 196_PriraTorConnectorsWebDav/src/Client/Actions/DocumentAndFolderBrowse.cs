/*
 * Lets a user pick a WebDAV path, both as the value of a browse-only field and as the value of
 * that field's Default Path setting. SettingDefinitions registers a hidden form-position setting
 * and a browsable default-path setting, and subscribes OnBrowseSetting to the settings' browse
 * event. LoadSettings reads those settings back at the start of every browse. ShowBrowseDialog and
 * OnBrowseSetting both create a client through the shared connector and show the BrowseFolders
 * form through the window manager. In both, a client that cannot be created ends the action early,
 * a dialog closed without OK cancels, and any exception is logged, shown to the user and reported
 * as a failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Client.Actions;

/// <summary>
/// This contains everything needed to support a browse only KfiType.
/// </summary>
class DocumentAndFolderBrowse : IKfiBrowse
{
    private const string FORM_POSITION = "FormPosition";
    private const string DEFAULT_PATH = "DefaultPath";

    private readonly Connector _connector;

    public DocumentAndFolderBrowse(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // We need to handle the SettingBrowsing event
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "");

        // The value picked for this setting is handed to BrowseFolders when ShowBrowseDialog runs.
        // Picking the value itself goes through OnBrowseSetting.
        kfi_field_settings.AddBrowseSetting(DEFAULT_PATH, "Default Path", "Choose the default path to show in the WebDAV browse form.");

        // Hidden from the user. The setting object itself, not its text, is what ShowDialog
        // receives.
        kfi_field_settings[FORM_POSITION].Visible = false;

        return true;
    }

    /// <summary>
    /// FormPosition keeps the ISetting object, while DefaultPath copies only the setting's current
    /// string value.
    /// </summary>
    private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
    {
        var sets = new DocumentAndFolderBrowseSettings
        {
            FormPosition = action_settings[FORM_POSITION],
            DefaultPath = action_settings[DEFAULT_PATH].Value
        };
        return sets;
    }

    /// <inheritdoc />
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // No hidden values are produced, which matches ShowBrowseDialog leaving hidden_values
        // untouched.
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.None;
        return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var sets = LoadSettings(kfi_field_settings);

            // If a client cannot be created, the action reports Failed before any form is shown.
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.Failed;
            }

            using var browse = new BrowseFolders(context.Logger, client, sets.DefaultPath, true, true);
            context.Logger.LogInformation("Showing WebDAV browse form");
            if (context.GetService<IWindowManager>().ShowDialog(
                    browse,
                    sets.FormPosition,
                    context.OwnerWindowHandle,
                    WindowStartupLocation.CenterOwner) == DialogResult.OK)
            {
                context.Logger.LogInformation("Item returned = " + browse.SelectedItem.FullPath);
                // display_values must already hold at least one entry. On an empty list the
                // indexer throws, and the catch below returns Failed.
                display_values[0] = browse.SelectedItem.FullPath;
                return ActionResult.Success;
            }
        }
        catch (Exception exception)
        {
            context.Logger.LogWarning(exception, exception.ToString());
            context.LogUserErrorMessage("ShowBrowseDialog Ex: " + exception.Message);
            return ActionResult.Failed;
        }

        // Reached only when the dialog closes with a result other than OK.
        return ActionResult.Cancelled;
    }

    protected void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var sets = LoadSettings(e.ActionSettings);
            var conn = Connector.LoadConnectionSettings(e.ConnectionSettings);

            // This runs before the setting id is checked. A client that cannot be created
            // therefore cancels the browse for any setting, not only Default Path.
            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            // For any setting other than Default Path, neither NewValue nor Cancel is set.
            if (e.CurrentSetting.Id == DEFAULT_PATH)
            {
                // Here BrowseFolders receives the connection's Server value, whereas
                // ShowBrowseDialog passes it the saved default path.
                using var browse = new BrowseFolders(e.Context.Logger, client, conn.Server, true, false);
                e.Context.Logger.LogInformation("Showing WebDAV browse form");
                if (e.Context.GetService<IWindowManager>().ShowDialog(
                        browse,
                        sets.FormPosition,
                        e.Context.OwnerWindowHandle,
                        WindowStartupLocation.CenterOwner) == DialogResult.OK)
                {
                    e.NewValue = browse.SelectedItem.FullPath;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
        catch (Exception exception)
        {
            e.Context.Logger.LogWarning(exception, exception.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + exception.Message);
            // After logging and showing the message, any exception cancels the browse.
            e.Cancel = true;
        }
    }
}
