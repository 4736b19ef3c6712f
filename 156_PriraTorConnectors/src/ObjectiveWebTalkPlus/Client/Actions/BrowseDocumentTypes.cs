/*
 * Lets the user pick a document type string through an injected dialog handler and puts the choice
 * into the field's display value. SettingDefinitions registers the root object types, top-level
 * expansion and hidden form position settings. It also hooks OnBrowseSetting, so the root types
 * setting is filled from a fixed multi-select list. At browse time ShowBrowseDialog creates an API
 * client, builds DocumentTypeBrowseSettings from the stored settings through LoadSettings and
 * hands both to the handler. On success it writes the form position back through SaveSettings. The
 * field is always plain text with no hidden data.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Browse;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using static PriraTor.Connectors.ObjectiveWebTalkPlus.Common.ObjectiveHelper;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
  internal class BrowseDocumentTypes : IKfiBrowse
  {
    /// <summary>
    /// The first three constants are the setting ids through which SettingDefinitions registers,
    /// OnBrowseSetting recognises, and LoadSettings and SaveSettings read and write the stored
    /// values.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";
    private const string EXPAND_TOP_LEVEL_NODES = "ExpandTopLevelNodes";
    private const string ROOT_OBJECT_TYPES = "RootObjectTypes";
    /// <summary>
    /// Must match between the join in OnBrowseSetting and the split in LoadSettings.
    /// </summary>
    private const string OBJECT_TYPE_DELIMITER = ",";
    private readonly IApiClientFactory _clientFactory;
    private readonly IDocumentTypeBrowseHandler _browseHandler;

    public BrowseDocumentTypes(IApiClientFactory client_factory, IDocumentTypeBrowseHandler browse_handler)
    {
      _clientFactory = client_factory;
      _browseHandler = browse_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      kfi_field_settings.AddBrowseSetting(ROOT_OBJECT_TYPES,
        "Root object types",
        "Leave blank to show all root nodes (Document, Electronic Object, File, and Folder)");
      kfi_field_settings.AddCheckBoxSetting(EXPAND_TOP_LEVEL_NODES,
        "Expand top level nodes",
        "Expands the top level nodes when the form is opened",
        "true", "false", false);
      kfi_field_settings.AddTextSetting(FORM_POSITION,
        "Browse Form Position",
        "Browse Form Position");
      // Not visible in the setting screen
      kfi_field_settings[FORM_POSITION].Visible = false;

      // The handler supplies the picker for the root types setting and cancels browsing of every
      // other setting.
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
      field_type = KfiFieldTypes.Text;
      return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      try
      {
        var clientResult = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var message);
        // The using block disposes the client on every exit path, including the early return when
        // creation did not succeed.
        using (client)
        {
          if (clientResult != ActionResult.Success)
          {
            // Only an outright failure is reported to the user; any other non-success result is
            // passed back without a message.
            if (clientResult == ActionResult.Failed)
              context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)}: {message}");
            return clientResult;
          }

          var browseSettings = LoadSettings(kfi_field_settings);
          var (result, selected_object_string) = _browseHandler.ShowDialog(context, client, browseSettings);
          // When the dialog does not succeed, the form position is not saved and display_values is
          // left as it was.
          if (result != ActionResult.Success)
            return result;

          // Save Settings
          SaveSettings(browseSettings, kfi_field_settings);

          // Important for the display values to not return empty - Otherwise, kFI will keep browsing again...
          if (display_values.Any())
            display_values.Clear();
          // The selected string becomes the single display value; hidden_values is not touched, in
          // line with FieldReturnsHiddenData reporting false.
          display_values.Add(selected_object_string);
          
          return ActionResult.Success;
        }
      }
      catch (Exception ex)
      {
        // The full exception goes to the log, the user sees only its message, and Failed is
        // returned.
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"{nameof(ShowBrowseDialog)} Ex: {ex.Message}");
        return ActionResult.Failed;
      }
    }
    
    private static void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
      if (e.CurrentSetting.Id == ROOT_OBJECT_TYPES)
      {
        // The order of this array fixes the positions stored below.
        var objectTypes = new[] { "Document", "Electronic Object", "File", "Folder" };
        if (e.Context.GetService<IFormTools>()
              .ShowChooseFromListForm("Select an Item",
                                      "Root Object Types",
                                      objectTypes,
                                      (IEnumerable<string>)null,
                                      true,
                                      out var selectedIndices,
                                      null,
                                      e.Context.OwnerWindowHandle) == ActionResult.Success)
        {
          // Stores the chosen positions in the list above joined by commas, so choosing Document
          // and File gives "0,2".
          e.NewValue = string.Join(OBJECT_TYPE_DELIMITER, selectedIndices);
        }
      }
      else
        e.Cancel = true;
    }

    private static DocumentTypeBrowseSettings LoadSettings(ISettings action_settings)
    {
      // Read the browse settings saved from the last time the browse form was opened
      var formPosition = new WindowPosition();
      // With no saved position, a default WindowPosition is passed to the dialog.
      if (!string.IsNullOrEmpty(action_settings[FORM_POSITION].Value))
        formPosition.ReadFromString(action_settings[FORM_POSITION].Value);

      // Stays null when the setting is blank, the case the help text describes as showing all root
      // nodes; RemoveEmptyEntries drops gaps, so "0,,2" yields two items.
      string[] rootItems = null;
      if (!string.IsNullOrEmpty(action_settings[ROOT_OBJECT_TYPES].Value))
        rootItems = action_settings[ROOT_OBJECT_TYPES].Value.Split(new[] { OBJECT_TYPE_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

      var formSettings = new DocumentTypeBrowseSettings
      {
        ExpandTopLevelNodes = action_settings[EXPAND_TOP_LEVEL_NODES].Checked,
        FormPosition = formPosition,
        RootObjectTypes = rootItems,
      };

      return formSettings;
    }

    private static void SaveSettings(DocumentTypeBrowseSettings form_settings, ISettings action_settings)
    {
      //save browse dialog position
      action_settings[FORM_POSITION].Value = form_settings.FormPosition.WriteToString();
    }
  }
}
