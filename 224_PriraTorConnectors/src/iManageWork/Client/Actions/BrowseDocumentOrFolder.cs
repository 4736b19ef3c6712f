/*
 * Lets a user browse iManage Work items and writes a formatted value for the selection into a
 * field's first display value. SettingDefinitions registers the configurable settings and
 * subscribes OnBrowseSetting, which opens a folder/workspace picker or a user search while those
 * settings are being edited. At run time, ShowBrowseDialogAsync loads the settings through
 * LoadSettings and creates a REST client capped at MaxResults. ShowWindow then has the injected
 * browse handler show the selection UI and expands ReturnFormat placeholders against the chosen
 * item. AppendOrOverwriteFieldValue finally stores the result, asking whether to append or
 * overwrite when multi-select is allowed. GetFieldValuesAsync returns NotHandled, and the field
 * type is reported as a single-select list.
 */
using PriraTor.Connectors.iManageWork.ObjectQueries;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal class BrowseDocumentOrFolder : IAsyncKfiBrowse
  {
    /// <summary>
    /// Setting ids shared by SettingDefinitions, LoadSettings and the OnBrowseSetting switch;
    /// changing a value changes the key under which saved settings are read.
    /// </summary>
    private const string ALLOW_MULTI_SELECT = "AllowMultiSelect";
    private const string MAX_RESULTS = "MaxResults";
    private const string ROOT_FOLDER = "RootFolder";
    private const string USER_ID = "UserId";
    private const string RETURN_FORMAT = "ReturnFormat";

    /// <summary>
    /// Separator placed between the existing first display value and the new value when the user
    /// picks Append.
    /// </summary>
    private const string FILE_FOLDER_DELIMITER = " || ";

    private readonly Connector _connector;
    private readonly IBrowseHandler _browseHandler;

    public BrowseDocumentOrFolder(Connector connector, IBrowseHandler browse_handler)
    {
      _connector = connector;
      _browseHandler = browse_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      // OnBrowseSetting reacts only to the ROOT_FOLDER and USER_ID ids; any other browsed setting
      // falls through its switch unchanged.
      kfi_field_settings.SettingBrowsing += OnBrowseSetting;

      kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT, "Allow Multiple Selections",
        "Allow multiple selections when browsing files or folders",
        "true", "false", true);

      kfi_field_settings.AddBrowseWindowSettings("");

      kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results",
        "Specify the maximum number of results that search can return",
        validation: ConnectorTextBoxValidations.NumericOnly, value: 200.ToString());

      kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder",
        "Select the workspace/folder to start at when browsing for a folder, or to search " +
        "within when using a lookup query");

      kfi_field_settings.AddBrowseSetting(USER_ID, "User Id",
        toolTip: "Specify the User Id to browse for matters/workspaces from their perspective.");

      kfi_field_settings.AddTextSetting(RETURN_FORMAT, "Return Format",
        "Specify the format of the value to return for the selected file or folder " +
        "including any of the below placeholders.\r\n\r\n- {Id}\r\n- {Name}\r\n\r\n" +
        "For example, '{Name}-{Id}' will return the name and id of the selected item separated by " +
        "a dash.\r\n\r\nDefault is '{Id}'.",
        value: "{Id}");

      return true;
    }

    /// <summary>
    /// RootFolder and UserId have context placeholders expanded, but ReturnFormat stays raw because
    /// its {Id}/{Name} placeholders are filled per selection later; MaxResults "50" gives 50, while
    /// empty or "abc" gives 200.
    /// </summary>
    private BrowseDocumentOrFolderSettings LoadSettings(IContext context, ISettings action_settings)
    {
      int max_results;

      var settings = new BrowseDocumentOrFolderSettings
      {
        AllowMultiSelect = action_settings[ALLOW_MULTI_SELECT].Checked,
        MaxResults =
          int.TryParse(action_settings[MAX_RESULTS].Value, out max_results) ? max_results : 200,
        RootFolder = context.ReplacePlaceholders(action_settings[ROOT_FOLDER].Value),
        ReturnFormat = action_settings[RETURN_FORMAT].Value,
        UserId = context.ReplacePlaceholders(action_settings[USER_ID].Value),
        BrowseWindowSettings = action_settings.LoadBrowseWindowSettings("")
      };

      return settings;
    }

    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
      // Loaded first so the user id entered so far can be passed to the folder picker.
      var settings = LoadSettings(e.Context, e.ActionSettings);

      switch (e.CurrentSetting.Id)
      {
        case ROOT_FOLDER:
          // If no client can be created, the handler returns without assigning e.NewValue, so the
          // setting keeps its value.
          if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var find_client))
            return;

          // Restricts the picker to folders and workspaces and passes the configured UserId.
          var find_window = new iManageBrowseWindowMediator(e.Context, find_client, settings.UserId,
            BrowseTypes.FOLDER, BrowseTypes.WORKSPACE);

          // NewValue is assigned only when the dialog returns true; cancelling or closing leaves
          // the current value untouched.
          if (DialogUtil.ShowBrowseWindowForId(e.Context, find_window, e.CurrentSetting.Value, settings.BrowseWindowSettings,
            out var value_from_window) == true)
          {
            e.NewValue = value_from_window;
          }
          break;

        case USER_ID:
          if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var user_picker_client))
            return;

          // The using block disposes the search window once the dialog has closed.
          using (var user_picker = new UsersSearchWindow(e.Context, user_picker_client))
          {
            if (DialogUtil.ShowSearchWindow(user_picker, e.Context, result: out User result) == true)
            {
              e.NewValue = result.UserId;
            }
          }
          break;
      }
    }

    public ActionResult FieldReturnsHiddenData(IContext context,
      ISettings connection_settings, ISettings kfi_field_settings,
      out bool returns_hidden_data)
    {
      _ = connection_settings;
      _ = kfi_field_settings;

      // This action never reports hidden data.
      returns_hidden_data = false;

      return ActionResult.Success;
    }

    public Task<ActionResult> GetFieldValuesAsync(IContext context,
      ISettings connection_settings,
      ISettings kfi_field_settings,
      List<string> display_values,
      List<string> hidden_values,
      CancellationToken cancellation_token)
    {
      _ = context;
      _ = connection_settings;
      _ = kfi_field_settings;
      _ = display_values;
      _ = hidden_values;
      _ = cancellation_token;

      // NotHandled signals that this action supplies no field values itself; values come only
      // through the browse dialog.
      return Task.FromResult(ActionResult.NotHandled);
    }

    public ActionResult GetKfiFieldType(IContext context,
      ISettings connection_settings,
      ISettings kfi_field_settings,
      out KfiFieldTypes field_type)
    {
      _ = context;
      _ = connection_settings;
      _ = kfi_field_settings;

      field_type = KfiFieldTypes.SingleSelectList;

      return ActionResult.Success;
    }

    private async Task<ActionResult> ShowWindow(IContext context,
      BrowseDocumentOrFolderSettings browse_settings, IRestClient client,
      List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
      // Any non-success outcome, such as a cancelled dialog, is returned as is, before
      // display_values is touched.
      var result = _browseHandler.ShowWindow(context, browse_settings, client, display_values, hidden_values);
      if (result.Result != ActionResult.Success)
        return result.Result;

      var replacer = new ObjectPlaceholderReplacer(
        new ObjectPropertyQueryProvider(client, context.Logger), context.Logger);

      // Resolves ReturnFormat placeholders by querying properties of result.Selection through the
      // client; a null result is stored as an empty string below.
      var new_value = await replacer.ReplacePlaceholders(browse_settings.ReturnFormat, result.Selection, cancellation_token);

      return AppendOrOverwriteFieldValue(context, display_values, new_value ?? string.Empty,
        browse_settings.AllowMultiSelect, cancellation_token);
    }

    /// <summary>
    /// Writes new_value into display_values[0]. The prompt appears only when multi-select is
    /// allowed and the first value is non-empty; otherwise the list is replaced by a single entry.
    /// Example: the existing value is "A", the new value is "B" and the user picks Append, so the
    /// result is "A || B".
    /// </summary>
    private static ActionResult AppendOrOverwriteFieldValue(IContext context,
      List<string> display_values,
      string new_value,
      bool allow_multi_select,
      CancellationToken cancellation_token)
    {
      // Check if there's already files added - if so ask if they want to overwrite
      if (allow_multi_select && display_values.Any() && !String.IsNullOrEmpty(display_values[0]))
      {
        var buttons = new List<CustomMessageBoxButton>();
        buttons.Add(new CustomMessageBoxButton("_Append To", toolTip: "", true));
        buttons.Add(new CustomMessageBoxButton("_Overwrite", toolTip: "", true));
        buttons.Add(new CustomMessageBoxButton("_Cancel", toolTip: "", true));

        // The returned index follows the order in which the buttons were added; anything other
        // than 0 or 1 is treated as Cancel and leaves display_values unchanged.
        var result = context.GetService<IFormTools>().ShowCustomMessageBox("",
          "Existing value detected", buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2,
          context.OwnerWindowHandle);

        switch (result)
        {
          case 0: // Append
            display_values[0] = display_values[0] + FILE_FOLDER_DELIMITER + new_value;
            break;
          case 1: // Overwrite
            display_values[0] = new_value;
            break;
          default: // Cancel
            return ActionResult.Cancel;
        }
      }
      else
      {
        // Clearing first leaves exactly one entry and drops any extra values the list held.
        display_values.Clear();
        display_values.Add(new_value);
      }

      return ActionResult.Success;
    }
    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
      List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
      try
      {
        var settings = LoadSettings(context, kfi_field_settings);

        // The client is limited to settings.MaxResults; if it cannot be created, Error is returned
        // without showing a window.
        if (!_connector.CreateClient(context, connection_settings, out var client, settings.MaxResults))
          return ActionResult.Error;

        return await ShowWindow(context, settings, client, display_values,
          hidden_values, cancellation_token);
      }
      catch (Exception ex)
      {
        // The full exception goes to the log and the message goes to the user, and the caller
        // receives Error instead of an exception.
        context.Logger.LogWarning("Browse failed. Error = {ex}", ex);
        context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
        return ActionResult.Error;
      }
    }
  }

  /// <summary>
  /// Init-only values read once by LoadSettings, so they stay fixed for the rest of a browse.
  /// </summary>
  internal record BrowseDocumentOrFolderSettings
  {
    public bool AllowMultiSelect { get; init; }
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    public int MaxResults { get; init; }
    public string ReturnFormat { get; init; }
    public string RootFolder { get; init; }
    public string UserId { get; init; }
  }
}
