/*
 * Adds a SharePoint browse action to a KFI field. The field's settings choose one of seven browse
 * modes. When the user clicks browse, the matching modal dialog opens, and the choice is written
 * back as a display value and, in some modes, a hidden value. SettingDefinitions registers the
 * settings and attaches three editor events: two enable or disable settings for the chosen mode,
 * and one opens pickers for the lookup column, root folder and user group settings.
 * ShowBrowseDialog opens a new connection on each call, resolves the root URL and branches on the
 * mode. Lookup columns branch again on the SharePoint column type. The last accepted search
 * parameters are kept on the instance and reused as the defaults for the next search dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.SharePointOnline.Forms;
using PriraTor.Connectors.SharePointOnline.Service;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using static PriraTor.Connectors.SharePointOnline.Forms.SearchFolders_Form;

namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
  /// <summary>
  /// Holds no connection between calls. The only state carried from one browse to the next is the
  /// last search parameters.
  /// </summary>
  internal class KfiBrowseProvider : IKfiBrowse
  {
    /// <summary>
    /// Used to create a new SharePointClient in ShowBrowseDialog and in OnFieldSettingBrowsing. If
    /// the connection cannot be created, both return early.
    /// </summary>
    private readonly Connector _connector;
    /// <summary>
    /// The reference is readonly but the object is mutable. After each accepted search dialog its
    /// properties are overwritten, so every later search on this instance opens with the same
    /// field, comparison, text and row limit.
    /// </summary>
    private readonly SearchParameters _lastSearchParameters;

    /// <summary>
    /// These strings are the values offered in the mode list and also the case labels in
    /// ShowBrowseDialog and EnableDisableSettings. A field saved with one text matches no case if
    /// the constant is later changed.
    /// </summary>
    private const string BROWSE_FOLDER_OPTION = "Folder";
    private const string BROWSE_LOOKUP_COLUMN_OPTION = "Lookup Column";
    private const string BROWSE_SEARCH_OPTION = "Search";
    private const string BROWSE_PERSON_OPTION = "Person";
    private const string BROWSE_PERSON_OR_GROUP_OPTION = "Person or Group";
    private const string BROWSE_RETENTION_LABEL = "Retention Label";
    private const string BROWSE_WORKFLOW_TEMPLATES = "Workflow Templates";
    /// <summary>
    /// This order is the order the options are passed to AddListSetting.
    /// </summary>
    private readonly string[] BROWSE_OPTIONS = new string[] { BROWSE_FOLDER_OPTION, BROWSE_LOOKUP_COLUMN_OPTION, BROWSE_SEARCH_OPTION, BROWSE_PERSON_OPTION, BROWSE_PERSON_OR_GROUP_OPTION, BROWSE_RETENTION_LABEL, BROWSE_WORKFLOW_TEMPLATES };

    /// <summary>
    /// Setting ids. They are used as keys into ISettings and compared with e.CurrentSetting.Id in
    /// the browsing and changing handlers.
    /// </summary>
    private const string BROWSE_METHOD = "browse";
    private const string COLUMN_LOOKUP = "lookup";
    private const string ROOT_FOLDER = "RootFolder";
    private const string USER_GROUP = "UserGroup";

    /// <summary>
    /// Passed to the dialogs as position settings. The primary one goes to the first dialog opened;
    /// the secondary one goes to the search or browse dialog opened from inside it.
    /// EnableDisableSettings hides both in every mode.
    /// </summary>
    private const string PRIMARY_FORM_POSITION = "FormPosition1";
    private const string SECONDARY_FORM_POSITION = "FormPosition2";

    public KfiBrowseProvider(Connector connector)
    {
      _connector = connector;
      // New defaults come from the SearchParameters initialisers: a Contains comparison and a row
      // limit of 200.
      _lastSearchParameters = new SearchParameters();
    }

    /// <summary>
    /// This triggers when adding a new KFI field using a custom KY KFI, and if editing an existing one
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      // Folder is the initial mode. The mode list and the lookup column setting are registered
      // with the Add and AddFromInbox edit modes.
      kfi_field_settings.AddListSetting(BROWSE_METHOD, "Browse for", "What this KFI field will browse", ConnectorEditModes.Add | ConnectorEditModes.AddFromInbox, BROWSE_FOLDER_OPTION, BROWSE_OPTIONS);
      kfi_field_settings.AddBrowseSetting(COLUMN_LOOKUP, BROWSE_LOOKUP_COLUMN_OPTION, "Details of the lookup column", ConnectorBrowseButtons.Browse, ConnectorEditModes.Add | ConnectorEditModes.AddFromInbox);
      kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Root Folder", "Specify the root url to use when browsing for folders, or searching for people and groups. Leave this blank to use the connection url");
      kfi_field_settings.AddBrowseSetting(USER_GROUP, "User Group", "Use this to limit the Person lookup to people within the specified group, or leave blank to lookup all users");
      kfi_field_settings.AddTextSetting(PRIMARY_FORM_POSITION, "Primary Form Position");
      kfi_field_settings.AddTextSetting(SECONDARY_FORM_POSITION, "Secondary Form Position");


      // These handlers send the editor's events back to this instance. EnableDisableSettings runs
      // when the editor initialises and on each setting change, and the browse buttons for the
      // lookup column, root folder and user group open pickers.
      kfi_field_settings.InitialisedForEdit += OnFieldSettingsInitialised;
      kfi_field_settings.SettingBrowsing += OnFieldSettingBrowsing;
      kfi_field_settings.SettingChanging += OnFieldSettingChanging;


      return true;
    }

    /// <summary>
    /// Informs DaldeRex if this KFI field returns hidden data that needs saving alongside the display value
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
      // These three modes are exactly the ones in which ShowBrowseDialog adds to hidden_values on
      // success. Folder, search, retention label and workflow template modes add only a display
      // value.
      string browse_mode = kfi_field_settings[BROWSE_METHOD].Value;
      if (browse_mode == BROWSE_LOOKUP_COLUMN_OPTION || browse_mode == BROWSE_PERSON_OPTION || browse_mode == BROWSE_PERSON_OR_GROUP_OPTION)
      {
        returns_hidden_data = true;
      }
      else
      {
        returns_hidden_data = false;
      }
      return ActionResult.Successful;
    }

    /// <summary>
    /// Indicates whether KFI field is of type text or note, so that profiler knows if it requires more user interaction when running in batch mode
    /// </summary>
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
      // Every mode reports Text.
      field_type = KfiFieldTypes.Text;
      return ActionResult.Successful;
    }

    /// <summary>
    /// Called when user clicks browse, should become a modal dialog
    /// display_value contains whatever would have been added to the field if the user didnt click browse
    /// hidden_value contains the hidden_info value for the display_value
    /// Should be cleared if dialog should not return any data (such as a validation error)
    /// </summary>
    /// <param name="display_values">A List with at most one entry</param>
    /// <param name="hidden_values">A List with at most one entry</param>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      try
      {
        // A failed connection returns before the lists are cleared, so the incoming values stay in
        // them.
        if (!_connector.CreateConnection(context, connection_settings, out SharePointClient cl))
          return ActionResult.Failed;

        // In case profiler only sends out display value
        string display_value = display_values.FirstOrDefault();
        // Only the first entry of each list is read, and FirstOrDefault yields null for an empty
        // list. Both are captured before the lists are cleared. That way, any path that returns
        // without adding anything leaves the lists empty, while the old values can still seed the
        // preselection in the lookup and workflow dialogs.
        string hidden_value = hidden_values.FirstOrDefault();
        display_values.Clear();
        hidden_values.Clear();
        ISetting pos_setting = kfi_field_settings[PRIMARY_FORM_POSITION];
        ISetting sub_pos_setting = kfi_field_settings[SECONDARY_FORM_POSITION];
        // The mode is read from the saved setting. A null or unrecognised value falls through to
        // the warning after the switch.
        switch (kfi_field_settings[BROWSE_METHOD].Value)
        {
          case BROWSE_FOLDER_OPTION:
            using (var form = new BrowseFolders_Form(context, cl))
            {
              // The folder dialog opens at the resolved root URL with search enabled. Only the
              // chosen URL is returned, with no hidden value.
              var form_settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
              form_settings.InitialFolderUrl = GetRootFolderUrl(context, cl, kfi_field_settings);
              form_settings.PositionSetting = pos_setting;
              form_settings.EnableSearch = true;
              form_settings.SearchFormPositionSetting = sub_pos_setting;
              if (form.ShowDialog(form_settings, context.OwnerWindowHandle) == DialogResult.OK)
              {
                context.Logger.LogDebug("User selected folder " + form.ChosenUrl);

                display_values.Add(form.ChosenUrl);
                return ActionResult.Successful;
              }
            }
            // Reached when the dialog is closed without OK. The lists are already empty.
            return ActionResult.Cancelled;

          case BROWSE_SEARCH_OPTION:
            using (var form = new SearchFolders_Form(context, cl))
            {
              var form_settings = new SearchFolders_Form.FormSettings();
              form_settings.SearchUrl = GetRootFolderUrl(context, cl, kfi_field_settings);
              // The search dialog is prefilled from the previous accepted search rather than from
              // the field's settings.
              form_settings.Field = _lastSearchParameters.Field;
              form_settings.Comparison = _lastSearchParameters.Comparison;
              form_settings.SearchText = _lastSearchParameters.SearchText;
              form_settings.RowLimit = _lastSearchParameters.RowLimit;
              form_settings.PositionSetting = pos_setting;
              form_settings.EnableBrowse = true;
              form_settings.BrowseFormPositionSetting = sub_pos_setting;
              if (form.ShowDialog(form_settings, context.OwnerWindowHandle) == DialogResult.OK)
              {
                // Store the search parameters to use as defaults next time
                form_settings = form.Settings;
                // The values are read back from form.Settings after OK, so they carry the user's
                // edits. A cancelled search leaves the previous defaults in place.
                _lastSearchParameters.Field = form_settings.Field;
                _lastSearchParameters.Comparison = form_settings.Comparison;
                _lastSearchParameters.SearchText = form_settings.SearchText;
                _lastSearchParameters.RowLimit = form_settings.RowLimit;

                context.Logger.LogDebug("User select folder " + form.ChosenUrl);

                display_values.Add(form.ChosenUrl);
                return ActionResult.Successful;
              }
            }
            return ActionResult.Cancelled;

          case BROWSE_LOOKUP_COLUMN_OPTION:
            // COLUMN_LOOKUP holds the string produced by ColumnLookupSettingsParser.Pack in
            // OnFieldSettingBrowsing.
            ColumnLookupSettings column_settings = null;
            try
            {
              string cls_value = kfi_field_settings[COLUMN_LOOKUP].Value;
              // An empty value means no column has been chosen in the editor yet. This fails with
              // a message to the user instead of opening an empty dialog.
              if (string.IsNullOrEmpty(cls_value))
              {
                context.Logger.LogWarning("Lookup column data has not been set yet, cancelling browse.");
                context.LogUserErrorMessage("No lookup column defined. Please choose a lookup column in the SharePoint tab of the KFI field editor dialog.");
                return ActionResult.Failed;
              }

              context.Logger.LogInformation("Unpacking lookup column settings: " + cls_value);
              column_settings = ColumnLookupSettingsParser.Unpack(cls_value);
            }
            catch (Exception x)
            {
              // If the settings are corrupted or somehow blank then exit instead of trying to display a default lock modal
              context.Logger.LogWarning(x, x.ToString());
              context.LogUserErrorMessage("Error reading the saved lookup column details.\r\nCannot identify which column to browse.");
              return ActionResult.Failed;
            }

            // Check that the column still exists
            SPColumn column = cl.GetColumnById(column_settings.FolderURL, column_settings.ColumnID);
            if (column == null)
            {
              context.Logger.LogWarning($"Lookup column not found. '{column_settings.ColumnName}', '{column_settings.ColumnID}', '{column_settings.FolderURL}'");
              context.LogUserErrorMessage("Could not find the lookup column named '" + column_settings.ColumnName + "'. Has it been deleted?\n\nPlease check the settings in the SharePoint tab of the KFI field editor dialog");
              return ActionResult.Failed;
            }

            // Single and multi variants share a branch. For lookup and choice columns,
            // DisplayColumnListValues tells them apart through IsMultiValueType.
            switch (column.SharePointType)
            {
              case "UserMulti":
              case "User":
                // Get the site to use for browsing
                string site_url = cl.WebUrlFromPageUrl(column_settings.FolderURL).SiteUrl;
                var res = BrowseCode.BrowsePeopleAndGroups(context, cl, pos_setting, site_url, true, true, null, out string peopleDisplayValue, out string peopleHiddenValue);
                if (res == ActionResult.Successful)
                {
                  display_values.Add(peopleDisplayValue);
                  hidden_values.Add(peopleHiddenValue);
                }
                return res;

              case "LookupMulti":
              case "Lookup":

                // Get the site to use for browsing
                string lookup_url = cl.WebUrlFromPageUrl(column_settings.FolderURL).SiteUrl;

                // Get the list items
                Guid guid = Guid.Parse(column.LookupListID);
                string field_name = column.LookupFieldName;
                // Fetches the lookup list's values for the looked-up field as FieldListItem
                // entries.
                if (!cl.GetFieldValuesFromList(lookup_url, guid, field_name, out var list_items))
                {
                  context.Logger.LogWarning($"Could not retrieve lookup list items. '{lookup_url}', '{guid}', '{field_name}'");
                  return ActionResult.Failed;
                }

                // Copies are passed by ref so the incoming values can seed the preselection. The
                // dialog's results are added to the lists only on success.
                string display_value2 = display_value;
                string hidden_value2 = hidden_value;
                var res2 = DisplayColumnListValues(context, pos_setting, column, list_items, ref display_value2, ref hidden_value2);
                if (res2 == ActionResult.Successful)
                {
                  display_values.Add(display_value2);
                  hidden_values.Add(hidden_value2);
                }
                return res2;

              case "MultiChoice":
              case "Choice":
                // Can do a quick mapping here since fields are just strings
                var list_items2 = column.Choices.Select(choice => new FieldListItem(choice, choice)).ToList();
                string display_value3 = display_value;
                string hidden_value3 = hidden_value;
                var res3 = DisplayColumnListValues(context, pos_setting, column, list_items2, ref display_value3, ref hidden_value3);
                if (res3 == ActionResult.Successful)
                {
                  display_values.Add(display_value3);
                  hidden_values.Add(hidden_value3);
                }
                return res3;

              case "TaxonomyFieldType":
              case "TaxonomyFieldTypeMulti":
                // Taxonomy browsing receives the folder URL itself, whereas the user and lookup
                // branches derive a site URL from it.
                string folder_url = column_settings.FolderURL;
                string display_value4 = display_value;
                string hidden_value4 = hidden_value;
                context.Logger.LogDebug("Executing BrowseTaxonomyColumn");
                var res4 = BrowseCode.BrowseTaxonomyColumn(context, cl, pos_setting, column, folder_url, ref display_value4, ref hidden_value4);
                if (res4 == ActionResult.Successful)
                {
                  display_values.Add(display_value4);
                  hidden_values.Add(hidden_value4);
                }
                return res4;

              default:
                // An unknown column type returns Cancelled rather than Failed.
                context.Logger.LogWarning($"Unexpected column lookup type '{column.SharePointType}'");
                return ActionResult.Cancelled;
            }

          case BROWSE_PERSON_OPTION:
          case BROWSE_PERSON_OR_GROUP_OPTION:
            string root_url = GetRootFolderUrl(context, cl, kfi_field_settings);
            // Groups are offered only in the "Person or Group" mode. Both person modes share the
            // root URL and group filter.
            bool show_groups = kfi_field_settings[BROWSE_METHOD].Value == BROWSE_PERSON_OR_GROUP_OPTION;
            string user_group = kfi_field_settings[USER_GROUP].Value;
            // Placeholders are replaced in the group filter, so the filter can depend on the
            // context. OnFieldSettingBrowsing stores a group's display value in this setting.
            user_group = context.ReplacePlaceholders(user_group);

            var res5 = BrowseCode.BrowsePeopleAndGroups(context, cl, pos_setting, root_url, true, show_groups, user_group, out string people_display_value, out string people_hidden_value);
            if (res5 == ActionResult.Successful)
            {
              display_values.Add(people_display_value);
              hidden_values.Add(people_hidden_value);
            }
            return res5;

          case BROWSE_RETENTION_LABEL:
            string root_url2 = GetRootFolderUrl(context, cl, kfi_field_settings);
            // Returns a tuple of result and label. Only a display value is produced.
            var (res6, label) = BrowseCode.BrowseAvailableRetentionLabels(context, cl, pos_setting, root_url2);
            if (res6 == ActionResult.Successful)
            {
              display_values.Add(label);
            }
            return res6;

          case BROWSE_WORKFLOW_TEMPLATES:
            string root_url3 = GetRootFolderUrl(context, cl, kfi_field_settings);
            string display_value5 = display_value;
            // The incoming display value seeds the workflow dialog through the ref argument, and
            // an empty string is passed for the fifth argument.
            var res7 = BrowseCode.BrowseWorkflowTemplates(context, cl, pos_setting, root_url3, "", ref display_value5);
            if (res7 == ActionResult.Successful)
            {
              display_values.Add(display_value5);
            }
            return res7;
        }

        // Should not get here, unless we adjust the available SharePoint modes but did not then update this code
        context.Logger.LogWarning($"Unexpected browse mode '{kfi_field_settings[BROWSE_METHOD].Value}'");
        return ActionResult.Cancelled;
      }
      catch (Exception x)
      {
        // Exceptions from the connection, the forms, the parsing or Guid.Parse all end here as
        // Failed. The lists may already be cleared.
        context.Logger.LogWarning(x, x.ToString());
        context.LogUserErrorMessage("ShowBrowseDialog Ex: " + x.Message);
        return ActionResult.Failed;
      }
    }

    /// <summary>
    /// Calculates the actual KFI field values.
    /// display_value contains whatever would have been added to the field if the user didnt click browse
    /// hidden_value contains the hidden_info value for the display_value
    /// 
    /// This call uses whatever is in the settings, validation is limited to what is stored in the settings
    /// Should clear the values if validation fails
    /// </summary>
    /// <param name="display_values">A List with at most one entry</param>
    /// <param name="hidden_values">A List with at most one entry</param>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      // This should not be called for this type of KFI because it has validating browse
      throw new NotSupportedException();
    }


    private void OnFieldSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
    {
      try
      {
        // Sets the enable states from the mode saved in the field when the editor opens.
        EnableDisableSettings(e.ActionSettings[BROWSE_METHOD].Value, e.ActionSettings);
      }
      catch (Exception x)
      {
        e.Context.Logger.LogWarning(x, x.ToString());
        e.Context.LogUserErrorMessage("OnFieldSettingsInitialised Ex: " + x.Message);
      }
    }


    private void OnFieldSettingChanging(object sender, SettingChangingEventArgs e)
    {
      try
      {
        // While a change is in progress, the mode setting still holds its old value. So when the
        // mode itself is changing, the incoming value is used; for any other setting, the current
        // mode is used.
        string browse_mode = e.ActionSettings[BROWSE_METHOD].Value;
        if (e.CurrentSetting.Id == BROWSE_METHOD)
        {
          browse_mode = e.NewValue;
        }
        EnableDisableSettings(browse_mode, e.ActionSettings);
      }
      catch (Exception x)
      {
        e.Context.Logger.LogWarning(x, x.ToString());
        e.Context.LogUserErrorMessage("OnFieldSettingChanging Ex: " + x.Message);
      }
    }


    private void OnFieldSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
      try
      {
        if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out SharePointClient cl))
        {
          // Cancelling the browse leaves the setting's value unchanged.
          e.Cancel = true;
          return;
        }

        switch (e.CurrentSetting.Id)
        {
          case COLUMN_LOOKUP:
            // A value that fails to parse is only logged here, unlike in ShowBrowseDialog. The
            // picker then opens with blank settings rooted at the connection's site URL.
            ColumnLookupSettings column_settings = null;
            try
            {
              if (!string.IsNullOrEmpty(e.CurrentSetting.Value))
              {
                e.Context.Logger.LogInformation("Unpacking lookup column settings: " + e.CurrentSetting.Value);
                column_settings = ColumnLookupSettingsParser.Unpack(e.CurrentSetting.Value);
              }
            }
            catch (Exception x)
            {
              e.Context.Logger.LogWarning(x, x.ToString());
              e.Context.Logger.LogWarning("Could not parse lookup column settings");
            }

            if (column_settings == null)
            {
              column_settings = new ColumnLookupSettings();
              column_settings.FolderRootURL = cl.SiteUrl;
            }

            using (var frm = new BrowseColumns_Form())
            {
              // Prefills the column picker with the current choice, so reopening it shows the
              // saved folder, column and content type.
              frm.FolderRootURL = column_settings.FolderRootURL;
              frm.SelectedFolder = column_settings.FolderURL;
              frm.SelectedColumnID = column_settings.ColumnID;
              frm.SelectedColumnName = column_settings.ColumnName;
              frm.SelectedContentTypeID = column_settings.ContentTypeID;
              frm.SelectedContentTypeName = column_settings.ContentTypeName;

              if (frm.ShowDialog(e.Context, cl, e.Context.OwnerWindowHandle) == DialogResult.OK)
              {
                column_settings.FolderRootURL = frm.FolderRootURL;
                column_settings.FolderURL = frm.SelectedFolder;
                column_settings.ColumnID = frm.SelectedColumnID;
                column_settings.ColumnName = frm.SelectedColumnName;
                column_settings.ContentTypeID = frm.SelectedContentTypeID;
                column_settings.ContentTypeName = frm.SelectedContentTypeName;
                e.Context.Logger.LogInformation("User selected column: " + column_settings.ColumnName);

                // The new value is assigned only on OK. Cancelling the picker keeps the previously
                // packed string.
                e.NewValue = ColumnLookupSettingsParser.Pack(column_settings);
              }
            }


            break;

          case ROOT_FOLDER:
            using (var form = new BrowseFolders_Form(e.Context, cl))
            {
              // Root folder browsing uses the plain folder defaults, with no search or position
              // settings. The chosen URL is stored as is, and GetRootFolderUrl resolves it later.
              var form_settings = BrowseFolders_Form.FormSettings.FolderBrowseDefaults();
              form_settings.InitialFolderUrl = e.CurrentSetting.Value;  // Upon opening the browse will automatically select this folder
              if (form.ShowDialog(form_settings, e.Context.OwnerWindowHandle) == DialogResult.OK)
              {
                e.Context.Logger.LogInformation("User selected folder: " + form.ChosenUrl);
                e.NewValue = form.ChosenUrl;
              }
            }
            break;

          case USER_GROUP:
            // The group picker opens at the connection's site with no position setting, groups
            // shown and an empty filter. Only the display value is kept, and it later becomes the
            // person-mode group filter.
            if (BrowseCode.BrowsePeopleAndGroups(e.Context, cl, null, cl.SiteUrl, false, true, "", out string group_display_value, out string group_hidden_value) == ActionResult.Successful)
            {
              e.NewValue = group_display_value;
            }
            break;
        }
      }
      catch (Exception x)
      {
        e.Context.Logger.LogWarning(x, x.ToString());
        e.Context.LogUserErrorMessage("OnFieldSettingBrowsing Ex: " + x.Message);
        // An exception in any picker cancels the browse, leaving the setting unchanged.
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Static, and driven only by the mode string. The retention label case enables only the root
    /// folder, so the lookup column and user group settings keep whatever enable state they had.
    /// The default branch, which also catches a null mode, disables all three.
    /// </summary>
    static void EnableDisableSettings(string browse_mode, ISettings kfi_field_settings)
    {
      // Hide them for now to help deliberation
      kfi_field_settings[PRIMARY_FORM_POSITION].Visible = false;
      kfi_field_settings[SECONDARY_FORM_POSITION].Visible = false;

      switch (browse_mode)
      {
        case BROWSE_FOLDER_OPTION:
        case BROWSE_SEARCH_OPTION:
        case BROWSE_WORKFLOW_TEMPLATES:
          kfi_field_settings[COLUMN_LOOKUP].Enabled = false;
          kfi_field_settings[ROOT_FOLDER].Enabled = true;
          kfi_field_settings[USER_GROUP].Enabled = false;
          break;
        case BROWSE_LOOKUP_COLUMN_OPTION:
          kfi_field_settings[COLUMN_LOOKUP].Enabled = true;
          kfi_field_settings[ROOT_FOLDER].Enabled = false;
          kfi_field_settings[USER_GROUP].Enabled = false;
          break;
        case BROWSE_PERSON_OPTION:
        case BROWSE_PERSON_OR_GROUP_OPTION:
          kfi_field_settings[COLUMN_LOOKUP].Enabled = false;
          kfi_field_settings[ROOT_FOLDER].Enabled = true;
          kfi_field_settings[USER_GROUP].Enabled = true;
          break;
        case BROWSE_RETENTION_LABEL:
          kfi_field_settings[ROOT_FOLDER].Enabled = true;
          break;

        default:
          kfi_field_settings[COLUMN_LOOKUP].Enabled = false;
          kfi_field_settings[ROOT_FOLDER].Enabled = false;
          kfi_field_settings[USER_GROUP].Enabled = false;
          break;
      }
    }

    /// <summary>
    /// Resolves the root URL for a field. Null and empty both become the connection's site URL S,
    /// and placeholders are replaced before the check. A value that begins with S
    /// (case-insensitive, current culture) is used unchanged. Any other value is treated as
    /// relative, so "Docs/Sub" becomes UrlJoin(S, "Docs/Sub").
    /// </summary>
    static string GetRootFolderUrl(IContext context, SharePointClient connection, ISettings kfi_field_settings)
    {
      string url = kfi_field_settings[ROOT_FOLDER].Value ?? string.Empty;
      url = context.ReplacePlaceholders(url);
      if (string.IsNullOrEmpty(url))
      {
        url = connection.SiteUrl;
      }
      else if (!url.StartsWith(connection.SiteUrl, StringComparison.CurrentCultureIgnoreCase))
      {
        // Assume its a relative folder path
        url = SPHelper.UrlJoin(connection.SiteUrl, url);
      }
      return url;
    }


    static ActionResult DisplayColumnListValues(IContext context, ISetting position_setting, SPColumn lookup_column, IList<FieldListItem> list_items, ref string display_value, ref string hidden_value)
    {
      // Sorting must happen before both the dialog items and the index mapping below are built.
      // The dialog's SelectedIndices point into this same sorted list, so the names and ids stay
      // paired.
      list_items = list_items?.OrderBy(item => item.Name).ToList();

      // Figure what options should currently be selected
      string[] selected_values = null, selected_ids = null;
      // Preselection: a saved hidden value is unpacked through the column. Without one, the
      // column's default value is used; without a default, nothing is selected. A failed unpack is
      // only logged.
      if (!string.IsNullOrEmpty(hidden_value))
      {
        if (lookup_column.UnpackValue(hidden_value, out selected_values, out selected_ids))
        {
          context.Logger.LogDebug($"Setting previously-selected value of {hidden_value}");
        }
        else
        {
          context.Logger.LogWarning($"Failed to unpack Sharepoint field value '{hidden_value}'");
        }
      }
      else if (lookup_column.HasDefaultValue)
      {
        selected_values = new string[] { lookup_column.DefaultValue };
        context.Logger.LogDebug($"Setting column default value of {lookup_column.DefaultValue}");
      }

      using (var form = new ChooseFromList_Form())
      {
        form.PositionSetting = position_setting;
        form.FieldName = lookup_column.DisplayName;
        form.FieldDescription = lookup_column.Description;
        form.Items = list_items.Select(item => item.Name).ToArray();
        // Multi-value columns allow several selections and preselect all unpacked values.
        // Single-value columns preselect only the first.
        if (lookup_column.IsMultiValueType)
        {
          form.MultiSelect = true;
          form.SelectedItems = selected_values;
        }
        else
        {
          form.MultiSelect = false;
          form.SelectedItem = selected_values?.FirstOrDefault();
        }

        if (form.ShowDialog(context, context.OwnerWindowHandle) == DialogResult.OK)
        {
          // Figure the results
          var chosen = form.SelectedIndices.Select(i => list_items[i]).ToArray();
          selected_values = chosen.Select(item => item.Name).ToArray();
          display_value = lookup_column.PackDisplayValue(selected_values);
          selected_ids = chosen.Select(item => item.Id).ToArray();
          hidden_value = lookup_column.PackValue(selected_values, selected_ids);
          context.Logger.LogInformation($"Lookup value chosen {display_value} : {hidden_value}");

        }
        else
        {
          // On cancel the ref values are left as they came in. Callers add them only on success.
          return ActionResult.Cancelled;
        }
      }
      return ActionResult.Successful;
    }

    /// <summary>
    /// Defaults before any accepted search: the default SearchFields value, null search text, a
    /// Contains comparison and a row limit of 200.
    /// </summary>
    private class SearchParameters
    {
      public SearchFields Field { get; set; }
      public string SearchText { get; set; }
      public ComparisonOperators Comparison { get; set; } = ComparisonOperators.Contains;
      public uint RowLimit { get; set; } = 200u;
    }
  }
}
