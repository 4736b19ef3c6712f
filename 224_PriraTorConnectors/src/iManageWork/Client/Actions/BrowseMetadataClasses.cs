/*
 * Lets a user pick an iManage Work metadata class from a search dialog and returns it as a single
 * display value. ShowBrowseDialog calls ShowWindow, which loads the shared browse settings, builds
 * a REST client limited to the configured result count, and shows a ClassesSearchWindow. Any
 * exception along that path is caught in ShowBrowseDialog and reported as an error result. The
 * field defines no settings of its own and uses only those from BrowseMetadataSettingsManager.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.iManageWork.RestApi;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal class BrowseMetadataClasses : IKfiBrowse
  {
    #region Fields

    private readonly Connector _connector;

    #endregion Fields

    #region Constructors

    public BrowseMetadataClasses(Connector connector)
    {
      _connector = connector;
    }

    #endregion Constructors

    #region IKfiBrowse Members

    /// <summary>
    /// Delegates to the shared definitions, so this field has exactly the AutoSearch, MaxResults
    /// and hidden FormPosition settings.
    /// </summary>
    public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      return BrowseMetadataSettingsManager.SettingDefinitions(context, kfi_field_settings);
    }

    #endregion IKfiBrowse Members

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

    /// <summary>
    /// Throws instead of returning null, so ShowWindow never opens a window without a client.
    /// </summary>
    private IRestClient GetClient(IContext context, ISettings connection_settings, BrowseMetadataSettings settings_manager)
    {
      if (!_connector.CreateClient(context, connection_settings, out var client, settings_manager.MaxResults))
      {
        throw new Exception("Connection Error");
      }

      return client;
    }

    /// <summary>
    /// Returns the formatted selection, or null when the dialog does not report a confirmed choice.
    /// </summary>
    private string ShowWindow(IContext context, ISettings connection_settings, ISettings kfi_field_settings)
    {
      var settings_manager = BrowseMetadataSettingsManager.LoadSettings(context, kfi_field_settings);
      var client = GetClient(context, connection_settings, settings_manager);
      using (var window = new ClassesSearchWindow(context, client, settings_manager.AutoSearch, 0))
      {
        // A null result from ShowSearchWindow counts as false, because GetValueOrDefault turns it
        // into a cancel.
        if (DialogUtil.ShowSearchWindow<ClassesSearchWindow, PriraTor.iManageWork.RestApi.Models.Class>(window, context, settings_manager.FormPosition, out var selected).GetValueOrDefault())
        {
          return DialogUtil.ReturnFormatter.Format(selected);
        }
      }

      return null;
    }

    #endregion Private Methods
  }
}
