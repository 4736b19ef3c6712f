/*
 * Provides a browse action that lets a user pick an iManage user for a field. Defining and loading
 * its settings are both handed to BrowseMetadataSettingsManager, so the two stay on the same keys.
 * ShowBrowseDialog loads those settings and creates a REST client limited to MaxResults. It then
 * shows a user search window and puts the formatted choice in as the single display value.
 * Exceptions become Error after logging; closing with no choice becomes Cancel.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.iManageWork.Client.Actions;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.iManageWork.RestApi;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

[Action("3c46c281-f6c1-41cd-a1d7-9fd6c78b3119", DisplayName = "Browse Users", Description = "Allows the selection of iManage users",
                 ResultSetting = typeof(Result), Browsing = ActionBrowsing.Instant)]
class BrowseMetadataUsers : IKfiBrowse
{
    private readonly Connector _connector;

    public BrowseMetadataUsers(Connector connector) 
    {
        _connector = connector;
    }

    /// <summary>
    /// Virtual, so a derived action can change the definitions; LoadSettings in ShowWindow still
    /// reads them through the same manager.
    /// </summary>
    public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        return BrowseMetadataSettingsManager.SettingDefinitions(context, kfi_field_settings);
    }

    /// <summary>
    /// No hidden data is reported because only display_values is ever filled.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    /// <summary>
    /// Always cancels; values come only from the browse dialog.
    /// </summary>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        return ActionResult.Cancel;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Value;
        return ActionResult.Success;
    }

    /// <summary>
    /// An exception from client creation or from the window is logged with its full text, shown to
    /// the user by message, and reported as Error.
    /// </summary>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var result = ShowWindow(context, connection_settings, kfi_field_settings);
            if (result != null)
            {
                // Clearing first leaves exactly one display value, the current selection.
                display_values.Clear();
                display_values.Add(result);
                return ActionResult.Success;
            }
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger?.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// A failed connection throws, so ShowBrowseDialog's catch reports it as Error instead of a
    /// null client travelling further.
    /// </summary>
    public IRestClient GetClient(IContext context, ISettings connection_settings, BrowseMetadataSettings settings_manager)
    {
        if (!_connector.CreateClient(context, connection_settings, out var restClient, maxResults: settings_manager.MaxResults))
        {
            throw new Exception("Connection Error");
        }
        return restClient!;
    }

    private string? ShowWindow(IContext context, ISettings connection_settings, ISettings kfi_field_settings)
    {
        // The loaded settings supply MaxResults for the client, and AutoSearch and FormPosition
        // for the window.
        var settings = BrowseMetadataSettingsManager.LoadSettings(context, kfi_field_settings);
        var restClient = GetClient(context, connection_settings, settings);

        using var w = new UsersSearchWindow(context, restClient, settings.AutoSearch, 0);
        // Anything but an explicit true from the dialog leaves ShowWindow returning null, which
        // maps to Cancel.
        if (DialogUtil.ShowSearchWindow<UsersSearchWindow, PriraTor.iManageWork.RestApi.Models.User>(w, context, settings.FormPosition, out var item) == true)
        {
            return DialogUtil.ReturnFormatter.Format(item);
        }
        return null;
    }
}
