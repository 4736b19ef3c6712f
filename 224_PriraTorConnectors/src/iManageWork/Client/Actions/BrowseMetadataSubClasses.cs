/*
 * Provides a browse action that lets a user pick an iManage subclass for a field. The field's
 * settings (parent class name, auto search, max results and a hidden form position) are read back
 * into a settings record. A REST client is then created with the max-result limit, and a search
 * window limited to the parent class is shown. The chosen item, once formatted, becomes the
 * field's single display value. A failure is logged and reported as Error, and closing the window
 * without a choice gives Cancel.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.iManageWork.Client.Actions;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.iManageWork.RestApi;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

[Action("d499a950-e062-4f16-a5d8-eb9ec40e6996", DisplayName = "Browse SubClasses", Description = "Allows the selection of iManage subclasses",
                 ResultSetting = typeof(Result), Browsing = ActionBrowsing.Instant)]
class BrowseMetadataSubClasses : IKfiBrowse
{
    /// <summary>
    /// Setting keys shared by SettingDefinitions and LoadSettings; a key renamed in one place but
    /// not the other makes the indexer lookup in LoadSettings miss the stored value.
    /// </summary>
    const string AUTO_SEARCH = "AutoSearch";
    const string FORM_POSITION = "FormPosition";
    const string MAX_RESULTS = "MaxResults";
    const string PARENT_DOCUMENT_CLASS_NAME = "ParentDocumentClassName";

    private readonly Connector _connector;

    public BrowseMetadataSubClasses(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Registers the four field settings. FormPosition is hidden from the editor, but LoadSettings
    /// still reads it back and hands it to the search window helper.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddTextSetting(PARENT_DOCUMENT_CLASS_NAME, "Parent document class name",
            "", ConnectorTextBoxValidations.None);
        kfi_field_settings.AddCheckBoxSetting(AUTO_SEARCH, "Auto Search", "Check this option to automatically run a search when this field is browsed" ,"true", "false", false);
        // The "200" default here matches the fallback of 200 that LoadSettings passes to
        // ValueAsInt32.
        kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", ConnectorTextBoxValidations.Number, "200");
        kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None);
        kfi_field_settings[FORM_POSITION].Visible = false;
        return true;
    }

    /// <summary>
    /// Placeholders in the parent class name are resolved against the context here, so the search
    /// window receives the substituted name rather than the raw template.
    /// </summary>
    private static BrowseMetadataSubClassesSettings LoadSettings(IContext context, ISettings action_settings)
    {
        return new BrowseMetadataSubClassesSettings
        {
            AutoSearch = action_settings[AUTO_SEARCH].Checked,
            FormPosition = action_settings[FORM_POSITION],
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
            ParentDocumentClassName = context.ReplacePlaceholders(action_settings[PARENT_DOCUMENT_CLASS_NAME].Value!)
        };
    }

    /// <summary>
    /// Reports no hidden data, which matches ShowBrowseDialog filling only display_values.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    /// <summary>
    /// Always cancels, so a value can reach the field only through the browse dialog.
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
    /// Runs the whole dialog. Any exception, including the one GetClient throws, is logged in full
    /// to the optional logger, shown to the user by message, and turned into Error.
    /// </summary>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var result = ShowWindow(context, connection_settings, kfi_field_settings);
            if (result != null)
            {
                // The list is cleared first so the field ends up holding exactly the one selected
                // value.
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
    /// Throws instead of returning null so that a failed connection becomes an Error result in
    /// ShowBrowseDialog's catch, with "Connection Error" as the user message.
    /// </summary>
    public IRestClient GetClient(IContext context, ISettings connection_settings, BrowseMetadataSubClassesSettings settings)
    {
        if (!_connector.CreateClient(context, connection_settings, out var restClient, maxResults: settings.MaxResults))
        {
            throw new Exception("Connection Error");
        }
        // The null-forgiving operator relies on CreateClient having returned true.
        return restClient!;
    }

    private string? ShowWindow(IContext context, ISettings connection_settings, ISettings kfi_field_settings)
    {
        // Settings are loaded before the client because MaxResults is passed into client creation.
        var settings = LoadSettings(context, kfi_field_settings);
        var restClient = GetClient(context, connection_settings, settings);

        using var w = new SubClassesSearchWindow(context, restClient, settings.ParentDocumentClassName, settings.AutoSearch, 0);
        // Only an explicit true counts as a selection; false or null makes ShowWindow return null,
        // which ShowBrowseDialog maps to Cancel.
        if (DialogUtil.ShowSearchWindow<ClassesSearchWindow, PriraTor.iManageWork.RestApi.Models.Class>(w, context, settings.FormPosition, out var item) == true)
        {
            return DialogUtil.ReturnFormatter.Format(item);
        }
        return null;
    }
}

/// <summary>
/// Carries the parsed settings from LoadSettings to GetClient and to the search window.
/// </summary>
internal record BrowseMetadataSubClassesSettings
{
    public bool AutoSearch { get; init; }
    public ISetting FormPosition { get; init; }
    public int MaxResults { get; init; }
    public string ParentDocumentClassName { get; init; }
}
