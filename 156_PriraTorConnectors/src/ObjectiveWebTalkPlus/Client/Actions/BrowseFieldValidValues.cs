/*
 * Offers the valid values of a validation list attached to a chosen field and joins the selection
 * into one display string. The lookup list field setting is filled through OnBrowseSetting, which
 * opens the document types form in fields mode and stores the returned object id string.
 * ShowBrowseDialogAsync then splits that string for its object id and fetches the field definition
 * with its validation expanded. It shows the values in a choose-from-list form whose multi-select
 * follows the checkbox setting. Both paths create their own API client from the connection
 * settings and dispose it when done.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static PriraTor.Connectors.ObjectiveWebTalkPlus.Common.ObjectiveHelper;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
  internal partial class BrowseFieldValidValues : IAsyncKfiBrowse
  {
    private const string ALLOW_MULTI_SELECT = "AllowMultiSelect";
    private const string LOOKUP_LIST_FIELD = "LookupListField";
    /// <summary>
    /// Separates multiple selected values in the single display string, so two picks A and B become
    /// "A || B".
    /// </summary>
    private const string OBJECT_STRING_DELIMITER = " || ";

    private readonly IApiClientFactory _clientFactory;
    public BrowseFieldValidValues(IApiClientFactory client_factory)
    {
      _clientFactory = client_factory;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      // Starts empty; its value is normally the object id string that OnBrowseSetting stores after
      // the user picks a field.
      kfi_field_settings.AddBrowseSetting(LOOKUP_LIST_FIELD, "Lookup list field",
        "Specify or lookup the field id to be used to retrieve a validation policy's valid values.", ConnectorBrowseButtons.None,
        ConnectorEditModes.None, defaultValue: "");
      kfi_field_settings.AddCheckBoxSetting(ALLOW_MULTI_SELECT, "Allow multi select", "Check this option to allow multiple values to be selected when browsing",
        "true", "false", false);

      // Supplies the field picker for the lookup list field setting.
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

    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
      try
      {
        var clientResult = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var message);
        // The result is checked before the using block, so a failed creation returns without
        // entering it; only Failed produces a user message.
        if (clientResult != ActionResult.Success)
        {
          if (clientResult == ActionResult.Failed)
            context.LogUserErrorMessage($"{nameof(ShowBrowseDialogAsync)}: {message}");
          return clientResult;
        }

        using (client)
        {
          var lookupListField = kfi_field_settings[LOOKUP_LIST_FIELD].Value;
          var allowMultiSelect = kfi_field_settings[ALLOW_MULTI_SELECT].Checked;


          // Only the object id output is used; the first output is discarded.
          SplitObjectIdString(context.Logger, lookupListField, out _, out var objectId);
          // Requests only the validation expansion, so the field definition comes back with its
          // validation list.
          var options = new ExpandOptions(Array.Empty<string>()) { Expand = new[] { "validation" } };
          // ConfigureAwait(true) resumes on the captured context, which matters because a form is
          // shown afterwards.
          var fieldDef = await client.GetFieldsByIdAsync(objectId, options).ConfigureAwait(true);
          // The null-conditional access turns a missing validation block or a missing list into
          // the same no-values case as an empty list.
          var valid_values = fieldDef.Validation?.ListValues;
          if (valid_values?.Any() == true)
          {
            // Nothing is preselected; allowMultiSelect decides whether more than one item may be
            // chosen.
            var preselected_indices = Enumerable.Empty<int>();
            var result = context.GetService<IFormTools>()
              .ShowChooseFromListForm("Valid Values",
                                      "Select an Item",
                                      valid_values,
                                      preselected_indices,
                                      allowMultiSelect,
                                      out var selected_indices,
                                      null,
                                      context.OwnerWindowHandle);
            if (result == ActionResult.Success)
            {
              // get values for all selected items
              var values = selected_indices.Select(i => valid_values[i]);
              var display_value = string.Join(OBJECT_STRING_DELIMITER, values);

              // Important for the display values to not return empty - Otherwise, kFI will keep browsing again...
              display_values.Clear();
              display_values.Add(display_value);
            }

            // Any result other than Success is returned as is, with display_values unchanged.
            return result;
          }

          // Reached when the field has no validation values at all, including when the validation
          // block is absent.
          context.LogUserErrorMessage("Field has no validation value list");
          return ActionResult.UserError;
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"{nameof(ShowBrowseDialogAsync)} Ex: {ex.Message}");
        return ActionResult.Failed;
      }
    }
    
    /// <summary>
    /// Only the lookup list field is handled; browsing any other setting returns without setting
    /// NewValue or Cancel.
    /// </summary>
    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
      if (e.CurrentSetting.Id == LOOKUP_LIST_FIELD)
      {
        var apiResult = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var client, out var message);
        // If the client cannot be created, the browse is cancelled, with a user message only on
        // Failed.
        if (apiResult != ActionResult.Success)
        {
          if (apiResult == ActionResult.Failed)
            e.Context.LogUserErrorMessage($"{nameof(OnBrowseSetting)}: {message}");
          e.Cancel = true;
          return;
        }

        using (client)
        {
          // A fresh WindowPosition is used on every call, so this form's position is not
          // remembered between browses.
          var formSettings = new DocTypeBrowseFormSettings
          {
            BrowseMode = DocumentTypeBrowseModes.Fields,
            FormPosition = new WindowPosition()
          };

          // Fields mode with the ObjectIdString return type yields the string that
          // ShowBrowseDialogAsync later passes to SplitObjectIdString.
          var (result, objectId) = ObjectiveHelper.ShowDocumentTypesForm(e.Context, client, formSettings, ReturnValueTypeEnum.ObjectIdString);

          if (result == ActionResult.Success)
          {
            e.NewValue = objectId;
            return;
          }

          // Any result other than Success cancels the browse.
          e.Cancel = true;
        }
      }
    }
  }
}
