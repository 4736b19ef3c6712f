/*
 * Lets a user choose one DocuShare Flex folder for a field through a browse dialog, and returns
 * that folder's handle as the field's display value. The connector supplies a new connected client
 * from the connection settings each time. A mediator restricted to the folder type feeds the
 * browse window, which opens at the configured root folder. SettingDefinitions hooks
 * OnBrowseSetting so that browsing on a setting also resolves its value through a client. Hidden
 * data is never returned.
 */
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal class BrowseFolder : IAsyncKfiBrowse
{
    /// <summary>
    /// Connector that builds a client for every dialog and every setting browse; the client is not
    /// stored here.
    /// </summary>
    private readonly Connector _connector;


    public BrowseFolder(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // Routes browse requests for these field settings to OnBrowseSetting before the
        // definitions themselves are added.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Only display_values is filled, so the caller is told there is no hidden data.
        returns_hidden_data = false;

        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.ObjectQueryPicker;

        return ActionResult.Success;
    }

    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        try
        {
            var browseSettings = BrowseSettingsManager.LoadSettings(kfi_field_settings);

            // On failure the connector has already written the error to the user log, so this just
            // returns Error.
            if (!_connector.CreateClient(context, connection_settings, out var client))
                return Task.FromResult(ActionResult.Error);

            var mediator = new FlexBrowseWindowMediator(context, client, new[] {BrowseTypes.FOLDER});

            // A null result means the window closed without a selected folder, and that is
            // reported as Cancelled below.
            var selectedFolder = DialogUtil.ShowBrowseWindow<Folder>(context, mediator, browseSettings.RootFolder,
                browseSettings.BrowseWindowSettings);

            context.Logger.LogInformation("Showing Browse Form");

            // If we have a selected folder, copy it's handle to display_values.
            if (selectedFolder != null)
            {
                // Clearing first makes the selected handle the single display value.
                display_values.Clear();
                display_values.Add(selectedFolder.Handle);
                return Task.FromResult((ActionResult) ActionResult.Success);
            }

            return Task.FromResult(ActionResult.Cancelled);
        }
        catch (Exception e)
        {
            // Failures anywhere in the dialog path, settings loading included, are logged in full,
            // shown to the user by message, and returned as Error.
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + e.Message);
            return Task.FromResult(ActionResult.Error);
        }
    }

    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        // This action fills values only through the dialog, so this method always returns
        // Cancelled and leaves the lists untouched.
        return Task.FromResult(ActionResult.Cancelled);
    }

    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            // The browse settings come from the settings currently being edited, not from saved
            // field settings.
            var browseSettings = BrowseSettingsManager.LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            var newValue =
                BrowseSettingsManager.OnSettingBrowsing(e.Context, client, e.CurrentSetting.Id, browseSettings);
            // When the browse returns null, the existing setting value is kept.
            if (newValue != null) e.NewValue = newValue;
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
        }

        // Whether the browse succeeded, threw, or returned early, the event always ends up
        // cancelled. Only a non-null browse result changes NewValue.
        e.Cancel = true;
    }
}
