/*
 * Defines and reads the single check-box setting that controls multi-selection. SettingDefinitions
 * registers it under the same key that LoadSettings later reads, so both must use that name.
 */
using PriraTor.Connectors.Leap.Client.Actions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Leap.Client.Actions;

internal static class BrowseSettingsManager
{
    /// <summary>
    /// Shared key for definition and lookup; changing it here changes both.
    /// </summary>
    private const string ALLOW_MULTI_SELECT = "AllowMultiSelect";

    public static BrowseSettings LoadSettings(IContext context, ISettings action_settings)
    {
        BrowseSettings browse_settings = new BrowseSettings
        {
            AllowMultiSelect = action_settings[ALLOW_MULTI_SELECT].Checked,
        };

        return browse_settings;
    }

    public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddCheckBoxSetting(
            ALLOW_MULTI_SELECT,
            "Allow Multiple Selections",
            "Allow multiple selections when browsing files or folders",
            "true",
            "false",
            true);

        // Always reports success after adding the check box.
        return true;
    }
}
