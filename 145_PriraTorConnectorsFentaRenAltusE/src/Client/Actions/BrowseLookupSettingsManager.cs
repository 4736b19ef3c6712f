/*
 * Defines and reads the two settings that every lookup handler shares; LoadSettings expects the
 * keys that SettingDefinitions registers.
 */
using PriraTor.Connectors.Sdk.Client;
namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

public static class BrowseLookupSettingsManager
{
    private const string FORM_POSITION = "FormPosition";
    private const string DISPLAY_AS_LIST = "DisplayAsList";
    
    /// <summary>
    /// FormPosition is kept as the raw setting object, while DisplayAsList is reduced to its
    /// Checked state.
    /// </summary>
    public static BrowseLookupSettings LoadSettings(
        ISettings action_settings
        )
    {
        return new BrowseLookupSettings()
        {
            FormPosition = action_settings[FORM_POSITION],
            DisplayAsList = action_settings[DISPLAY_AS_LIST].Checked
        };
    }
    
    /// <summary>
    /// The checkbox defaults to unchecked, so a new field shows the search form unless changed.
    /// </summary>
    public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddTextSetting(FORM_POSITION,
            "Form Position",
            "",
            ConnectorTextBoxValidations.None,
            "",
            null);

        kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST,
            "Display As List", 
            "Check this option to display keywords in a drop down list, or leave unchecked to display in search form (default)",
            "true", 
            "false", 
            false);
        
        // Hidden only after AddTextSetting has registered it, because the indexer finds the
        // setting by its key.
        kfi_field_settings[FORM_POSITION].Visible = false;

        return true;
    }
}
