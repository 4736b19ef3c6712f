/*
 * Declares and reads the three settings shared by metadata browse fields, with SettingDefinitions
 * and LoadSettings both using the same key constants. SettingDefinitions registers them on a
 * field, and LoadSettings reads them back into a BrowseMetadataSettings record.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal static class BrowseMetadataSettingsManager
  {
    #region Fields

    /// <summary>
    /// The keys must stay identical to those registered in SettingDefinitions, or the indexer
    /// lookups in LoadSettings will not find them.
    /// </summary>
    private const string AUTO_SEARCH = "AutoSearch";
    private const string FORM_POSITION = "FormPosition";
    private const string MAX_RESULTS = "MaxResults";

    #endregion Fields

    #region Methods

    #region Public Methods

    /// <summary>
    /// FormPosition is kept as the setting object itself, not its value, so the dialog can read and
    /// update it later.
    /// </summary>
    public static BrowseMetadataSettings LoadSettings(IContext context, ISettings action_settings)
    {
      var settings = new BrowseMetadataSettings
      {
        AutoSearch = action_settings[AUTO_SEARCH].Checked,
        FormPosition = action_settings[FORM_POSITION],
        MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
      };
      return settings;
    }

    public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      kfi_field_settings.AddCheckBoxSetting(AUTO_SEARCH,
        "Auto Search", "Check this option to automatically run a search when this field is browsed",
        "true", "false", false);

      kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results",
        "Specify the maximum number of results that search can return",
        ConnectorTextBoxValidations.Integer, "200");

      kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None, "");

      // Hidden because it stores the dialog position and is not meant for the user to edit.
      kfi_field_settings[FORM_POSITION].Visible = false;

      return true;
    }

    #endregion Public Methods

    #endregion Methods
  }
}
