/*
 * Implements the KFI browse action of a SharePoint connector. It defines the field's settings,
 * reports whether the field stores hidden data, and opens a picker dialog that matches the chosen
 * "browse" mode. SettingDefinitions registers the settings and hooks three settings-editor events.
 * Those handlers switch settings on and off, and they run pickers for the lookup column, root
 * folder and user group settings. ShowBrowseDialog opens a connection, keeps the first incoming
 * display and hidden values, clears both lists, dispatches on the mode, and refills the lists only
 * on success. The provider instance keeps the last Search criteria between Search browses.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Forms;
using PriraTor.Connectors.SharePoint2016.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.SharePoint2016.Client.Actions;

internal class KfiBrowseProvider : IKfiBrowse
{
    private const string BROWSE_FOLDER_OPTION = "Folder";

    private const string BROWSE_LOOKUP_COLUMN_OPTION = "Lookup Column";

    private const string BROWSE_SEARCH_OPTION = "Search";

    private const string BROWSE_PERSON_OPTION = "Person";

    private const string BROWSE_PERSON_OR_GROUP_OPTION = "Person or Group";

    private const string BROWSE_WORKFLOW_TEMPLATES = "Workflow Templates";

    private const string BROWSE_METHOD = "browse";

    private const string COLUMN_LOOKUP = "lookup";

    private const string ROOT_FOLDER = "RootFolder";

    private const string USER_GROUP = "UserGroup";

    private const string PRIMARY_FORM_POSITION = "FormPosition1";

    private const string SECONDARY_FORM_POSITION = "FormPosition2";

    private readonly Connector _connector;

    private readonly SearchParameters _lastSearchParameters;

    /// <summary>
    /// The six browse modes, offered in this order in the "Browse for" list. Every switch in this
    /// class matches on these exact strings, so renaming an entry here means updating each case
    /// label too.
    /// </summary>
    private readonly string[] BROWSE_OPTIONS = new string[6] { "Folder", "Lookup Column", "Search", "Person", "Person or Group", "Workflow Templates" };

    /// <summary>
    /// The search memory starts with the defaults of SearchParameters, so the first Search browse
    /// opens with a Contains comparison and a 200-row limit.
    /// </summary>
    public KfiBrowseProvider(Connector connector)
    {
        _connector = connector;
        _lastSearchParameters = new SearchParameters();
    }

    /// <summary>
    /// Declares the field settings and subscribes the editor event handlers. The mode list defaults
    /// to "Folder", and the two form position settings are plain text holders for dialog placement.
    /// Each call adds the three handlers to the settings object it receives.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddListSetting("browse", "Browse for", "What this KFI field will browse", ConnectorEditModes.Add | ConnectorEditModes.Edit, "Folder", BROWSE_OPTIONS);
        kfi_field_settings.AddBrowseSetting("lookup", "Lookup Column", "Details of the lookup column", ConnectorBrowseButtons.None, ConnectorEditModes.Add | ConnectorEditModes.Edit);
        kfi_field_settings.AddBrowseSetting("RootFolder", "Root Folder", "Specify the root url to use when browsing for folders, or searching for people and groups. Leave this blank to use the connection url", ConnectorBrowseButtons.None);
        kfi_field_settings.AddBrowseSetting("UserGroup", "User Group", "Use this to limit the Person lookup to people within the specified group, or leave blank to lookup all users", ConnectorBrowseButtons.None);
        kfi_field_settings.AddTextSetting("FormPosition1", "Primary Form Position");
        kfi_field_settings.AddTextSetting("FormPosition2", "Secondary Form Position");
        kfi_field_settings.InitialisedForEdit += OnFieldSettingsInitialised;
        kfi_field_settings.SettingBrowsing += OnFieldSettingBrowsing;
        kfi_field_settings.SettingChanging += OnFieldSettingChanging;
        return true;
    }

    /// <summary>
    /// Hidden data is reported only for the modes whose ShowBrowseDialog branch adds to
    /// hidden_values: "Lookup Column", "Person" and "Person or Group". The "Folder", "Search" and
    /// "Workflow Templates" modes return only a display value.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        string value = kfi_field_settings["browse"].Value;
        if (value == "Lookup Column" || value == "Person" || value == "Person or Group")
        {
            returns_hidden_data = true;
        }
        else
        {
            returns_hidden_data = false;
        }
        return ActionResult.Success;
    }

    /// <summary>
    /// Every mode is reported as a text field, whatever it browses.
    /// </summary>
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Text;
        return ActionResult.Success;
    }

    /// <summary>
    /// Both lists carry the current value in and the chosen value out. If the connection fails, the
    /// lists are left untouched and Error is returned. After that point the lists are cleared, and
    /// a cancelled or failed browse leaves them empty. Every exception is caught, logged, shown to
    /// the user and turned into Error.
    /// </summary>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            if (!_connector.CreateConnection(context, connection_settings, out var connection))
            {
                return ActionResult.Error;
            }
            // The first entries are captured before the lists are cleared, so the prior selection
            // can preselect items in the dialogs below.
            string display_value = display_values.FirstOrDefault();
            string hidden_value = hidden_values.FirstOrDefault();
            display_values.Clear();
            hidden_values.Clear();
            // The primary position setting places the main dialog. The secondary one places the
            // companion dialog that the main one can open: search from folder browsing, or browse
            // from searching.
            ISetting position_setting = kfi_field_settings["FormPosition1"];
            ISetting searchFormPosition = kfi_field_settings["FormPosition2"];
            switch (kfi_field_settings["browse"].Value)
            {
                // Folder mode starts at the root folder URL resolved by GetRootFolderUrl. Search
                // is enabled inside the dialog, and only the chosen URL is returned as the display
                // value.
                case "Folder":
                    {
                        using BrowseFolders_Form dialog2 = new BrowseFolders_Form(context, connection);
                        BrowseFolders_Form.FormSettings settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
                        settings.InitialFolderUrl = GetRootFolderUrl(context, connection, kfi_field_settings);
                        settings.PositionSetting = position_setting;
                        settings.EnableSearch = true;
                        settings.SearchFormPositionSetting = searchFormPosition;
                        if (dialog2.ShowDialog(settings, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
                        {
                            context.Logger.LogDebug("User selected folder " + dialog2.ChosenUrl);
                            display_values.Add(dialog2.ChosenUrl);
                            return ActionResult.Success;
                        }

                        return ActionResult.Cancel;
                    }
                // Search mode seeds the dialog from _lastSearchParameters and writes the dialog's
                // final criteria back only on OK. Cancelling therefore keeps the previous criteria
                // for the next Search browse on this provider.
                case "Search":
                    {
                        using SearchFolders_Form dialog = new SearchFolders_Form(context, connection);
                        SearchFolders_Form.FormSettings _date = new SearchFolders_Form.FormSettings();
                        _date.SearchUrl = GetRootFolderUrl(context, connection, kfi_field_settings);
                        _date.Field = _lastSearchParameters.Field;
                        _date.Comparison = _lastSearchParameters.Comparison;
                        _date.SearchText = _lastSearchParameters.SearchText;
                        _date.RowLimit = _lastSearchParameters.RowLimit;
                        _date.PositionSetting = position_setting;
                        _date.EnableBrowse = true;
                        _date.BrowseFormPositionSetting = searchFormPosition;
                        if (dialog.ShowDialog(_date, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
                        {
                            _date = dialog.Settings;
                            _lastSearchParameters.Field = _date.Field;
                            _lastSearchParameters.Comparison = _date.Comparison;
                            _lastSearchParameters.SearchText = _date.SearchText;
                            _lastSearchParameters.RowLimit = _date.RowLimit;
                            context.Logger.LogDebug("User select folder " + dialog.ChosenUrl);
                            display_values.Add(dialog.ChosenUrl);
                            return ActionResult.Success;
                        }

                        return ActionResult.Cancel;
                    }
                // Lookup Column mode reads the packed column details that OnFieldSettingBrowsing
                // stored in the "lookup" setting. An empty or unreadable value stops with Error
                // and a user message, before any SharePoint call is made.
                case "Lookup Column":
                    {
                        ColumnLookupSettings lookupSettings = null;
                        try
                        {
                            string settings_text = kfi_field_settings["lookup"].Value;
                            if (string.IsNullOrEmpty(settings_text))
                            {
                                context.Logger.LogWarning("Lookup column data has not been set yet, cancelling browse.");
                                context.LogUserErrorMessage("No lookup column defined. Please choose a lookup column in the SharePoint tab of the KFI field editor dialog.");
                                return ActionResult.Error;
                            }
                            context.Logger.LogInformation("Unpacking lookup column settings: " + settings_text);
                            lookupSettings = ColumnLookupSettingsParser.Unpack(settings_text);
                        }
                        catch (Exception ex2)
                        {
                            context.Logger.LogWarning(ex2, ex2.ToString());
                            context.LogUserErrorMessage("Error reading the saved lookup column details.\r\nCannot identify which column to browse.");
                            return ActionResult.Error;
                        }
                        // The column is looked up again by folder URL and column ID, so its
                        // current type, choices and lookup list are used rather than anything
                        // saved. A null result means the column no longer resolves.
                        SPColumn lookup_column = connection.GetColumnById(lookupSettings.FolderURL, lookupSettings.ColumnID);
                        if (lookup_column == null)
                        {
                            context.Logger.LogWarning($"Lookup column not found. '{lookupSettings.ColumnName}', '{lookupSettings.ColumnID}', '{lookupSettings.FolderURL}'");
                            context.LogUserErrorMessage("Could not find the lookup column named '" + lookupSettings.ColumnName + "'. Has it been deleted?\n\nPlease check the settings in the SharePoint tab of the KFI field editor dialog");
                            return ActionResult.Error;
                        }
                        // The column's SharePoint type picks the picker. Single and multi variants
                        // share a branch, and any other type cancels with a warning.
                        switch (lookup_column.SharePointType)
                        {
                            // Person columns browse people only, with multi-select on, in the web
                            // that holds the stored folder. Both the display and hidden results
                            // are returned.
                            case "User":
                            case "UserMulti":
                                {
                                    string web_url2 = connection.WebUrlFromPageUrl(lookupSettings.FolderURL).SiteUrl;
                                    ActionResult result2 = BrowseCode.BrowsePeopleAndGroups(context, connection, position_setting, web_url2, peopleOnly: true, multiSelect: true, null, out var newDisplayValue2, out var newHiddenValue2);
                                    if (result2 == ActionResult.Success)
                                    {
                                        display_values.Add(newDisplayValue2);
                                        hidden_values.Add(newHiddenValue2);
                                    }
                                    return result2;
                                }
                            // The lookup list ID comes from the column's metadata. Guid.Parse
                            // throws on a malformed ID, and the outer catch turns that into Error.
                            case "Lookup":
                            case "LookupMulti":
                                {
                                    string web_url = connection.WebUrlFromPageUrl(lookupSettings.FolderURL).SiteUrl;
                                    Guid list_id = Guid.Parse(lookup_column.LookupListID);
                                    string field_value = lookup_column.LookupFieldName;
                                    List<FieldListItem> list_items2 = null;
                                    // The list items are filled through the ref argument. If the
                                    // fetch fails, the branch returns Error and leaves both lists
                                    // empty.
                                    if (!connection.GetFieldValuesFromList(web_url, list_id, field_value, ref list_items2))
                                    {
                                        context.Logger.LogWarning($"Could not retrieve lookup list items. '{web_url}', '{list_id}', '{field_value}'");
                                        return ActionResult.Error;
                                    }
                                    // The copies pass the prior value in for preselection. They
                                    // are added to the output lists only when the dialog succeeds.
                                    string temp_display_value2 = display_value;
                                    string temp_hidden_value2 = hidden_value;
                                    ActionResult result4 = DisplayColumnListValues(context, position_setting, lookup_column, list_items2, ref temp_display_value2, ref temp_hidden_value2);
                                    if (result4 == ActionResult.Success)
                                    {
                                        display_values.Add(temp_display_value2);
                                        hidden_values.Add(temp_hidden_value2);
                                    }
                                    return result4;
                                }
                            case "Choice":
                            case "MultiChoice":
                                {
                                    // Choice columns have no backing list, so each choice text is
                                    // used for both FieldListItem arguments.
                                    List<FieldListItem> list_items = lookup_column.Choices.Select((string choice) => new FieldListItem(choice, choice)).ToList();
                                    string temp_display_value = display_value;
                                    string temp_hidden_value = hidden_value;
                                    ActionResult result3 = DisplayColumnListValues(context, position_setting, lookup_column, list_items, ref temp_display_value, ref temp_hidden_value);
                                    if (result3 == ActionResult.Success)
                                    {
                                        display_values.Add(temp_display_value);
                                        hidden_values.Add(temp_hidden_value);
                                    }
                                    return result3;
                                }
                            // Taxonomy columns are handed to the shared taxonomy browser with the
                            // stored folder URL. The prior values are passed by reference and
                            // replaced on success.
                            case "TaxonomyFieldType":
                            case "TaxonomyFieldTypeMulti":
                                {
                                    string folder = lookupSettings.FolderURL;
                                    string outdisp_value = display_value;
                                    string outhidden_value = hidden_value;
                                    context.Logger.LogDebug("Executing BrowseTaxonomyColumn");
                                    ActionResult result = BrowseCode.BrowseTaxonomyColumn(context, connection, position_setting, lookup_column, folder, ref outdisp_value, ref outhidden_value);
                                    if (result == ActionResult.Success)
                                    {
                                        display_values.Add(outdisp_value);
                                        hidden_values.Add(outhidden_value);
                                    }
                                    return result;
                                }
                            default:
                                context.Logger.LogWarning("Unexpected column lookup type '" + lookup_column.SharePointType + "'");
                                return ActionResult.Cancel;
                        }
                    }
                // Both person modes resolve the root URL like Folder mode. The group filter has
                // placeholders expanded before use, so the user group setting can hold placeholder
                // text.
                case "Person":
                case "Person or Group":
                    {
                        string root_url = GetRootFolderUrl(context, connection, kfi_field_settings);
                        // include_groups is true only for "Person or Group". It is passed as the
                        // multiSelect argument, while peopleOnly stays true in both modes.
                        bool include_groups = kfi_field_settings["browse"].Value == "Person or Group";
                        string user_group = kfi_field_settings["UserGroup"].Value;
                        user_group = context.ReplacePlaceholders(user_group);
                        ActionResult result5 = BrowseCode.BrowsePeopleAndGroups(context, connection, position_setting, root_url, peopleOnly: true, multiSelect: include_groups, user_group, out var newDisplayValue, out var newHiddenValue);
                        if (result5 == ActionResult.Success)
                        {
                            display_values.Add(newDisplayValue);
                            hidden_values.Add(newHiddenValue);
                        }
                        return result5;
                    }
                // Workflow Templates returns only a display value and no hidden value. The prior
                // display value is passed in by reference as the starting selection.
                case "Workflow Templates":
                    {
                        string root_url2 = GetRootFolderUrl(context, connection, kfi_field_settings);
                        string outdisp_value2 = display_value;
                        ActionResult result6 = BrowseCode.BrowseWorkflowTemplates(context, connection, position_setting, root_url2, "", ref outdisp_value2);
                        if (result6 == ActionResult.Success)
                        {
                            display_values.Add(outdisp_value2);
                        }
                        return result6;
                    }
                default:
                    {
                        context.Logger.LogWarning("Unexpected browse mode '" + kfi_field_settings["browse"].Value + "'");
                        return ActionResult.Cancel;
                    }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// This provider has no way to list values without a dialog, so callers of this method always
    /// get NotSupportedException.
    /// </summary>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// When the editor opens, this applies the enabled and visible states for the mode already
    /// saved. Errors are logged and shown, not rethrown.
    /// </summary>
    private void OnFieldSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
    {
        try
        {
            EnableDisableSettings(e.ActionSettings["browse"].Value, e.ActionSettings);
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnFieldSettingsInitialised Ex: " + ex.Message);
        }
    }

    /// <summary>
    /// While the "browse" setting itself is changing, the stored value may still be the old mode.
    /// NewValue is used in that case so the enabled states match the mode being picked. Changes to
    /// any other setting reuse the saved mode.
    /// </summary>
    private void OnFieldSettingChanging(object sender, SettingChangingEventArgs e)
    {
        try
        {
            string value = e.ActionSettings["browse"].Value;
            if (e.CurrentSetting.Id == "browse")
            {
                value = e.NewValue;
            }
            EnableDisableSettings(value, e.ActionSettings);
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnFieldSettingChanging Ex: " + ex.Message);
        }
    }

    /// <summary>
    /// Runs the picker for the setting being browsed. If no connection can be made, the browse is
    /// cancelled. A setting's value changes only when its dialog returns OK. Any exception is
    /// logged, shown to the user and cancels the browse.
    /// </summary>
    private void OnFieldSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out var connection))
            {
                e.Cancel = true;
                return;
            }
            switch (e.CurrentSetting.Id)
            {
                // An unreadable packed value is only logged. It then falls back to fresh settings
                // rooted at the site URL, so the user can always pick a column again.
                case "lookup":
                    {
                        ColumnLookupSettings lookupSettings = null;
                        try
                        {
                            if (!string.IsNullOrEmpty(e.CurrentSetting.Value))
                            {
                                e.Context.Logger.LogInformation("Unpacking lookup column settings: " + e.CurrentSetting.Value);
                                lookupSettings = ColumnLookupSettingsParser.Unpack(e.CurrentSetting.Value);
                            }
                        }
                        catch (Exception ex4)
                        {
                            e.Context.Logger.LogWarning(ex4, ex4.ToString());
                            e.Context.Logger.LogWarning("Could not parse lookup column settings");
                        }
                        if (lookupSettings == null)
                        {
                            lookupSettings = new ColumnLookupSettings();
                            lookupSettings.FolderRootURL = connection.SiteUrl;
                        }
                        BrowseColumns_Form browseColumns = new BrowseColumns_Form();
                        try
                        {
                            browseColumns.FolderRootURL = lookupSettings.FolderRootURL;
                            browseColumns.SelectedFolder = lookupSettings.FolderURL;
                            browseColumns.SelectedColumnID = lookupSettings.ColumnID;
                            browseColumns.SelectedColumnName = lookupSettings.ColumnName;
                            browseColumns.SelectedContentTypeID = lookupSettings.ContentTypeID;
                            browseColumns.SelectedContentTypeName = lookupSettings.ContentTypeName;
                            if (browseColumns.ShowDialog(e.Context, connection, e.Context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
                            {
                                lookupSettings.FolderRootURL = browseColumns.FolderRootURL;
                                lookupSettings.FolderURL = browseColumns.SelectedFolder;
                                lookupSettings.ColumnID = browseColumns.SelectedColumnID;
                                lookupSettings.ColumnName = browseColumns.SelectedColumnName;
                                lookupSettings.ContentTypeID = browseColumns.SelectedContentTypeID;
                                lookupSettings.ContentTypeName = browseColumns.SelectedContentTypeName;
                                e.Context.Logger.LogInformation("User selected column: " + lookupSettings.ColumnName);
                                // The packed string written here is the text that ShowBrowseDialog
                                // later unpacks in Lookup Column mode. The column's folder, ID,
                                // name and content type all travel in this one setting value.
                                e.NewValue = ColumnLookupSettingsParser.Pack(lookupSettings);
                            }
                        }
                        finally
                        {
                            // The form is disposed in finally, so it is released even if the
                            // dialog or the copy-back throws.
                            browseColumns?.Dispose();
                        }
                        break;
                    }
                // The folder picker opens at the raw stored value, without placeholder expansion
                // or site-URL joining. The chosen URL becomes the new setting value.
                case "RootFolder":
                    {
                        using (BrowseFolders_Form dialog2 = new BrowseFolders_Form(e.Context, connection))
                        {
                            BrowseFolders_Form.FormSettings settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
                            settings.InitialFolderUrl = e.CurrentSetting.Value;
                            if (dialog2.ShowDialog(settings, e.Context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
                            {
                                e.Context.Logger.LogInformation($"User selected folder: {dialog2.ChosenUrl}");
                                e.NewValue = dialog2.ChosenUrl;
                            }
                            break;
                        }
                    }
                // The group picker runs against the site URL with peopleOnly off, multi-select on
                // and an empty group filter, and with no position setting. Only the display value
                // is kept, and the hidden result is discarded.
                case "UserGroup":
                    {
                        if (BrowseCode.BrowsePeopleAndGroups(e.Context, connection, null, connection.SiteUrl, peopleOnly: false, multiSelect: true, "", out var newDisplayValue, out var _) == ActionResult.Success)
                        {
                            e.NewValue = newDisplayValue;
                        }
                        break;
                    }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnFieldSettingBrowsing Ex: " + ex.Message);
            e.Cancel = true;
        }
    }

    /// <summary>
    /// The two form position settings are always hidden because they only hold dialog placement.
    /// The lookup setting is enabled only for "Lookup Column". The root folder is enabled for the
    /// folder, search, workflow and person modes. The user group is enabled only for the person
    /// modes, and an unknown mode disables all three.
    /// </summary>
    private static void EnableDisableSettings(string browse_mode, ISettings kfi_field_settings)
    {
        kfi_field_settings["FormPosition1"].Visible = false;
        kfi_field_settings["FormPosition2"].Visible = false;
        switch (browse_mode)
        {
            case "Folder":
            case "Search":
            case "Workflow Templates":
                kfi_field_settings["lookup"].Enabled = false;
                kfi_field_settings["RootFolder"].Enabled = true;
                kfi_field_settings["UserGroup"].Enabled = false;
                break;
            case "Lookup Column":
                kfi_field_settings["lookup"].Enabled = true;
                kfi_field_settings["RootFolder"].Enabled = false;
                kfi_field_settings["UserGroup"].Enabled = false;
                break;
            case "Person":
            case "Person or Group":
                kfi_field_settings["lookup"].Enabled = false;
                kfi_field_settings["RootFolder"].Enabled = true;
                kfi_field_settings["UserGroup"].Enabled = true;
                break;
            default:
                kfi_field_settings["lookup"].Enabled = false;
                kfi_field_settings["RootFolder"].Enabled = false;
                kfi_field_settings["UserGroup"].Enabled = false;
                break;
        }
    }

    /// <summary>
    /// Placeholders are expanded first. An empty result falls back to the connection's site URL. A
    /// value that already starts with the site URL, ignoring case, is kept as is. Any other value
    /// is treated as relative: with site URL S and setting "Docs/Sub", the result is
    /// SPHelper.UrlJoin(S, "Docs/Sub").
    /// </summary>
    private static string GetRootFolderUrl(IContext context, SharePointClient connection, ISettings kfi_field_settings)
    {
        string url = kfi_field_settings["RootFolder"].Value ?? string.Empty;
        url = context.ReplacePlaceholders(url);
        if (string.IsNullOrEmpty(url))
        {
            url = connection.SiteUrl;
        }
        else if (!url.StartsWith(connection.SiteUrl, StringComparison.CurrentCultureIgnoreCase))
        {
            url = SPHelper.UrlJoin(connection.SiteUrl, url);
        }
        return url;
    }

    /// <summary>
    /// Shows a list picker for lookup and choice columns and packs the selection into the column's
    /// display and stored formats. On OK, both ref strings are replaced and Success is returned. On
    /// cancel they are left as passed and Cancel is returned.
    /// </summary>
    private static ActionResult DisplayColumnListValues(IContext context, ISetting position_setting, SPColumn lookup_column, IList<FieldListItem> list_items, ref string display_value, ref string hidden_value)
    {
        // Items are sorted by name before the dialog is filled. The dialog's Items array and the
        // indices it later returns both follow this sorted order.
        list_items = list_items?.OrderBy((FieldListItem item) => item.Name).ToList();
        string[] display_values2 = null;
        string[] hidden_values2 = null;
        // A prior hidden value is unpacked into display and hidden parts so its names can be
        // preselected. A failed unpack is only logged and nothing is preselected. With no prior
        // value, the column default, if any, is preselected instead.
        if (!string.IsNullOrEmpty(hidden_value))
        {
            if (lookup_column.UnpackValue(hidden_value, ref display_values2, ref hidden_values2))
            {
                context.Logger.LogDebug("Setting previously-selected value of " + hidden_value);
            }
            else
            {
                context.Logger.LogWarning("Failed to unpack Sharepoint field value '" + hidden_value + "'");
            }
        }
        else if (lookup_column.HasDefaultValue)
        {
            display_values2 = new string[1] { lookup_column.DefaultValue };
            context.Logger.LogDebug("Setting column default value of " + lookup_column.DefaultValue);
        }
        using ChooseFromList_Form dialog = new ChooseFromList_Form();
        dialog.PositionSetting = position_setting;
        dialog.FieldName = lookup_column.DisplayName;
        dialog.FieldDescription = lookup_column.Description;
        dialog.Items = (from item in list_items
                        select item.Name).ToArray();
        // Multi-value columns preselect every unpacked name. Single-value columns preselect only
        // the first one, or nothing when there is none.
        if (lookup_column.IsMultiValueType)
        {
            dialog.MultiSelect = true;
            dialog.SelectedItems = display_values2;
        }
        else
        {
            dialog.MultiSelect = false;
            dialog.SelectedItem = display_values2?.FirstOrDefault();
        }
        if (dialog.ShowDialog(context, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
        {
            // SelectedIndices point into the sorted Items array, which lines up with list_items
            // because both come from the same sorted list. The names become the packed display
            // value, and the names with their IDs become the packed stored value.
            FieldListItem[] selectedItems = (from i in dialog.SelectedIndices
                                             select list_items[i]).ToArray();
            display_values2 = (from item in selectedItems
                               select item.Name).ToArray();
            display_value = lookup_column.PackDisplayValue(display_values2);
            hidden_values2 = (from item in selectedItems
                              select item.Id).ToArray();
            hidden_value = lookup_column.PackValue(display_values2, hidden_values2);
            context.Logger.LogInformation("Lookup value chosen " + display_value + " : " + hidden_value);
            return ActionResult.Success;
        }
        return ActionResult.Cancel;
    }

    /// <summary>
    /// The Search criteria remembered between Search browses on one provider instance. They live
    /// only in memory and are not written to the field settings.
    /// </summary>
    private class SearchParameters
    {
        public SearchFolders_Form.SearchFields Field { get; set; }

        public string SearchText { get; set; }

        /// <summary>
        /// New instances default to a Contains comparison. Field keeps its enum default value.
        /// </summary>
        public SearchFolders_Form.ComparisonOperators Comparison { get; set; } = SearchFolders_Form.ComparisonOperators.Contains;

        /// <summary>
        /// Default row limit of 200 for the first Search browse.
        /// </summary>
        public uint RowLimit { get; set; } = 200u;
    }
}
