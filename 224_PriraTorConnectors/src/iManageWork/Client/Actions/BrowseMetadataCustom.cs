/*
 * Lets a user pick a value of one numbered iManage Work custom attribute from a search dialog,
 * optionally narrowed by a parent alias. SettingDefinitions declares the field's settings under
 * the key constants. LoadSettings reads the same keys back into a BrowseMetadataCustomSettings
 * record, resolving placeholders first. ShowBrowseDialog then passes through ShowWindow, which
 * builds a REST client limited to MaxResults, opens a CustomsSearchWindow for the chosen attribute
 * and alias, and formats the selected custom value. Errors anywhere in that chain are logged and
 * returned as ActionResult.Error.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core;
using PriraTor.iManageWork.RestApi;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal class BrowseMetadataCustom : IKfiBrowse
  {
    #region Fields

    /// <summary>
    /// These keys tie SettingDefinitions to LoadSettings, so renaming one without the other breaks
    /// lookups on the settings collection.
    /// </summary>
    private const string CUSTOM_ATTRIBUTE_NUMBER = "CustomAttributeNumber";
    private const string PARENT_CUSTOM_ATTRIBUTE_ALIAS = "ParentCustomAttributeAlias";

    /// <summary>
    /// Same strings as in BrowseMetadataSettingsManager, so the common settings share their keys
    /// with the other metadata browse fields.
    /// </summary>
    private const string AUTO_SEARCH = "AutoSearch";
    private const string FORM_POSITION = "FormPosition";
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;

    #endregion Fields

    #region Constructors

    public BrowseMetadataCustom(Connector connector)
    {
      _connector = connector;
    }

    #endregion Constructors

    #region IKfiBrowse Members

    /// <summary>
    /// Builds this field's settings itself instead of delegating, because it adds the attribute
    /// number and parent alias ahead of the common ones.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      // The Integer validation and the default of "1" match the fallback used in LoadSettings.
      kfi_field_settings.AddTextSetting(CUSTOM_ATTRIBUTE_NUMBER,
        "Custom attribute number", "Specify the custom attribute, between 1 and 30, to lookup",
        ConnectorTextBoxValidations.Integer, "1");

      // Left empty by default, so the search window receives an empty alias unless one is
      // configured.
      kfi_field_settings.AddTextSetting(PARENT_CUSTOM_ATTRIBUTE_ALIAS,
        "Restrict view using parent alias", "Optionally filter results using the parent alias either as a static value or field placeholder.\r\n\r\nMatters (Custom2):\r\nUse the Client alias (Custom1) as the value of this setting.\r\n\r\nMatter Types (Custom30):\r\nUse the Practice alias (Custom29) as the value of this setting.",
        ConnectorTextBoxValidations.None, "");

      kfi_field_settings.AddCheckBoxSetting(AUTO_SEARCH,
        "Auto Search", "Check this option to automatically run a search when this field is browsed",
        "true", "false", false);

      kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results",
        "Specify the maximum number of results that search can return",
        ConnectorTextBoxValidations.Integer, "200");

      kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None, "");

      // Kept hidden because it holds the dialog position, which DialogUtil reads and not the user.
      kfi_field_settings[FORM_POSITION].Visible = false;

      return true;
    }
    #endregion IKfiBrowse Members

    /// <summary>
    /// Placeholders are replaced before the number is converted, so a field placeholder can select
    /// the attribute at run time. For example, a placeholder resolving to "29" gives 29, while text
    /// that does not convert falls back to 1.
    /// </summary>
    private static BrowseMetadataCustomSettings LoadSettings(IContext context, ISettings action_settings)
    {
      var custom_attribute_number = context.ReplacePlaceholders(action_settings[CUSTOM_ATTRIBUTE_NUMBER].Value);

      var settings = new BrowseMetadataCustomSettings
      {
        AutoSearch = action_settings[AUTO_SEARCH].Checked,
        FormPosition = action_settings[FORM_POSITION],
        MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
        CustomAttributeNumber = StringConverter.ForceConvertToInteger(custom_attribute_number, 1),
        ParentCustomAttributeAlias = context.ReplacePlaceholders(action_settings[PARENT_CUSTOM_ATTRIBUTE_ALIAS].Value)
      };
      return settings;
    }
    #region IKfiField Members

    /// <inheritdoc/>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
      // Only a display value is produced, so no hidden data is ever reported.
      returns_hidden_data = false;
      return ActionResult.Success;
    }

    /// <inheritdoc/>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      // Values come only through the browse dialog, not through direct retrieval.
      return ActionResult.NotImplemented;
    }

    /// <inheritdoc/>
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
      field_type = KfiFieldTypes.Lookup;
      return ActionResult.Success;
    }

    /// <inheritdoc/>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      // A connection failure from GetClient arrives here as an exception and becomes
      // ActionResult.Error.
      try
      {
        var value = ShowWindow(context, connection_settings, kfi_field_settings);

        // Null means the dialog was closed without a selection; display_values is then left
        // unchanged, and hidden_values is never written.
        if (value != null)
        {
          display_values.Clear();
          display_values.Add(value);
          return ActionResult.Success;
        }
        else
        {
          return ActionResult.Cancelled;
        }
      }
      catch (Exception ex)
      {
        // The full exception goes to the log, while the user sees only the message text.
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
        return ActionResult.Error;
      }
    }
    #endregion IKfiField Members

    #region Private Methods

    private IRestClient GetClient(IContext context, ISettings connection_settings, BrowseMetadataCustomSettings settings)
    {
      // The configured result limit is handed to client creation, so it caps what the search can
      // return.
      if (!_connector.CreateClient(context, connection_settings, out var client, settings.MaxResults))
      {
        throw new Exception("Connection Error");
      }

      return client;
    }

    private string ShowWindow(IContext context, ISettings connection_settings, ISettings kfi_field_settings)
    {
      var settings = LoadSettings(context, kfi_field_settings);
      var client = GetClient(context, connection_settings, settings);
      // The using declaration disposes the window when the method returns, which is after the
      // selection has been formatted.
      using var window = new CustomsSearchWindow(context, client,
          settings.CustomAttributeNumber, settings.ParentCustomAttributeAlias,
          settings.AutoSearch,
          0);

      // A null result from ShowSearchWindow counts as false, because GetValueOrDefault turns it
      // into a cancel.
      if (DialogUtil.ShowSearchWindow<CustomsSearchWindow, PriraTor.iManageWork.RestApi.Models.Custom>(window, context, settings.FormPosition, out var selected).GetValueOrDefault())
      {
        return DialogUtil.ReturnFormatter.Format(selected);
      }

      return null;
    }

    #endregion Private Methods
  }
}
