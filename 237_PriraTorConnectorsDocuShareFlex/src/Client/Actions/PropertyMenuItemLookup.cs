using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// Field lookup that lists the menu items of one configured DocuShare property and lets the user
/// pick one value.
/// </summary>
internal class PropertyMenuItemLookup : IAsyncKfiBrowse
{
    #region Constants

    /// <summary>
    /// Setting ID under which the chosen menu field is stored; the browse handler matches on this
    /// same ID.
    /// </summary>
    private const string LOOKUP_FIELD = "LookupField";

    #endregion

    #region Fields

    private readonly Connector _connector;

    #endregion

    #region Constructor

    public PropertyMenuItemLookup(Connector connector)
    {
        _connector = connector;
    }

    #endregion

    #region IAsyncKfiBrowse

    /// <summary>
    /// Set up defaults for your action settings.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="kfi_field_settings"></param>
    /// <returns></returns>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // The handler must be attached before the browse setting is added so clicking its button
        // reaches OnBrowseSetting.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        kfi_field_settings.AddBrowseSetting(LOOKUP_FIELD, "Menu field", "Browse the list of DocuShare object types for fields that are using menus", ConnectorBrowseButtons.CustomList);

        return true;
    }

    /// <summary>
    /// Load field action setting values into an object
    /// </summary>
    /// <param name="action_settings"></param>
    /// <returns></returns>
    private static PropertyMenuItemLookupSettings LoadSettings(ISettings action_settings)
    {
        // Load the value of the lookupField setting
        var lookupField = action_settings[LOOKUP_FIELD].Value;

        // Stays null unless the stored value holds the "||" separator, so both class and property
        // names come out null for a blank or unseparated value.
        string[] names = null;

        // A value with no "||" yields null names, which ShowBrowseDialogAsync rejects as a missing
        // menu field.
        if (!string.IsNullOrEmpty(lookupField) && lookupField.Contains("||"))
        {
            // PriraTor only supports strings for settings so have to
            // sneak other values in under the radar.
            names = lookupField.Split(new string[] { "||" }, StringSplitOptions.None);
        }

        // With "Invoice || Status" the split gives class "Invoice" and property "Status" after
        // trimming; anything after a second "||" is ignored.
        return new PropertyMenuItemLookupSettings
        {
            LookupClassName = names?[0].Trim(),
            LookupPropertyName = names?[1].Trim()
        };
    }

    /// <summary>
    /// Reports whether this field returns hidden data.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="kfi_field_settings"></param>
    /// <returns></returns>
    public Sdk.Client.ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Only display values are returned, so no hidden values are reported.
        returns_hidden_data = false;
        return Sdk.Client.ActionResult.Ok;
    }

    /// <summary>
    /// Get the KFI field type based on the settings.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="kfi_field_settings"></param>
    /// <param name="field_type"></param>
    /// <returns></returns>
    public Sdk.Client.ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        // The field is filled from a custom choose-from-list dialog rather than typed in.
        field_type = KfiFieldTypes.CustomChooseFromList;

        return Sdk.Client.ActionResult.Ok;
    }

    /// <summary>
    /// Shows the menu items of the configured field and returns the chosen one.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="kfi_field_settings"></param>
    /// <param name="display_values"></param>
    /// <param name="hidden_values"></param>
    /// <returns></returns>
    public async Task<Sdk.Client.ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(kfi_field_settings);
            // Only the property name is checked; the class name is passed on as loaded.
            if (string.IsNullOrWhiteSpace(settings.LookupPropertyName))
            {
                context.Logger.LogWarning("Lookup field parameter is blank");
                context.LogUserErrorMessage("Menu field option is mandatory");
                return Sdk.Client.ActionResult.Error;
            }

            // CreateClient reports its own failure, so no extra message is logged here.
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return Sdk.Client.ActionResult.Error;
            }

            // Get the menu items for the provided property
            context.Logger.LogInformation("Getting property menu items");
            // Failure of this request is not reported to the user; it falls through and returns
            // Cancelled.
            var menuItemsResult = await client.GetPropertyMenuItemsAsync(settings.LookupClassName, settings.LookupPropertyName, cancellation_token);

            if (menuItemsResult.Success)
            {
                var menuItems = client.FormatPropertyItems(menuItemsResult.Value);

                // Browse
                if (context.GetService<IFormTools>().ShowChooseFromListForm("Select a menu item", "", menuItems, null, out var returned_item, null, context.OwnerWindowHandle) == Sdk.Client.ActionResult.Ok)
                {
                    // Send the selected content back to Prirator
                    display_values.Clear();
                    // Only one chosen item is ever sent back; hidden_values is left untouched.
                    display_values.Add(returned_item);
                    return Sdk.Client.ActionResult.Ok;
                }
            }
            // Reached both when the menu request fails and when the user closes the list without
            // choosing.
            return Sdk.Client.ActionResult.Cancelled;
        }
        catch (Exception ex)
        {
            // Exceptions are turned into an Error result so they do not escape into the host.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
            return Sdk.Client.ActionResult.Error;
        }
    }

    /// <summary>
    /// No field values are provided by this lookup.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="connection_settings"></param>
    /// <param name="kfi_field_settings"></param>
    /// <param name="display_values"></param>
    /// <param name="hidden_values"></param>
    /// <param name="cancellation_token"></param>
    /// <returns></returns>
    public Task<Sdk.Client.ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        // Values come only from the browse dialog, so automatic value filling always reports
        // Cancelled.
        return Task.FromResult(Sdk.Client.ActionResult.Cancelled);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Called when something has attempted to edit a setting
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        // Other browse settings on the same settings object are left to other handlers and not
        // cancelled here.
        if (e.CurrentSetting.Id == LOOKUP_FIELD)
        {
            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            // Get the field names for the object(s) types
            var propertyMenuNames = client.GetMenuPropertiesFromSchemaAsync().GetAwaiter().GetResult();
            // Cancelling keeps the stored setting value unchanged when the schema cannot be read.
            if (!propertyMenuNames.Success)
            {
                e.Cancel = true;
                return;
            }

            var result = propertyMenuNames.Value.ToArray();

            // Browse
            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Choose a menu field", "", result, null, out var returned_item, null, e.Context.OwnerWindowHandle) == Sdk.Client.ActionResult.Ok)
            {
                // The chosen entry is stored as picked; LoadSettings later expects it to hold
                // "class || property".
                e.NewValue = returned_item;
                return;
            }

            e.Cancel = true;
        }
    }

    #endregion
}
