/*
 * Derives storage flags from a setting's editor: Password settings are encrypted, and Browse
 * settings with a File or Folder button are paths.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors;

public static class ConnectorSettingsUtil
{
    public static bool IsEncrypted(ISetting setting)
    {
        return setting.SettingEditor == ConnectorSettingEditors.Password;
    }


    public static bool IsPath(ISetting setting)
    {
        // Browse settings with any other button type are not treated as paths.
        return setting.SettingEditor == ConnectorSettingEditors.Browse 
               && (setting.BrowseButtonType == ConnectorBrowseButtons.Folder || setting.BrowseButtonType == ConnectorBrowseButtons.File);

    }
}
