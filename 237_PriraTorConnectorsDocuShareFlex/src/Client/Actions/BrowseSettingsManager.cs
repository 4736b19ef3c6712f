using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
///   Provides load, definition and browse methods for the browse settings
/// </summary>
internal static class BrowseSettingsManager
{
    /// <summary>
    ///  Root folder setting name
    /// </summary>
    public const string ROOT_FOLDER = "RootFolder";

    /// <summary>
    /// Load the settings for the browse window
    /// </summary>
    /// <param name="action_settings">The setting of the connector</param>
    /// <returns></returns>
    public static BrowseSettings LoadSettings(ISettings action_settings)
    {
        string assoc_desc = action_settings[BrowseSettingsManager.ROOT_FOLDER].Value;

        // An empty stored value becomes null so that browsing opens with no starting folder rather
        // than an empty path.
        return new BrowseSettings
        {
            RootFolder = string.IsNullOrEmpty(assoc_desc) ? null : assoc_desc,
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings()
        };
    }

    /// <summary>
    ///  Setup the browse settings
    /// </summary>
    /// <param name="context">The context instance</param>
    /// <param name="kfi_field_settings">A setting collection for the action</param>
    /// <returns>True if the settings were changed</returns>
    public static bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
       
        // Registers the setting under ROOT_FOLDER, the same name LoadSettings reads and
        // OnSettingBrowsing matches, so all three must change together.
        kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder",
            "Select the folder to start at when browsing for a document or folder", ConnectorBrowseButtons.Both,
            ConnectorEditModes.None);

        kfi_field_settings.AddBrowseWindowSettings();

        // Always reports the settings as changed.
        return true;
    }

    /// <summary>
    ///     Handles the browse dispatch for the root folder setting
    /// </summary>
    /// <param name="context"> The context instance</param>
    /// <param name="client"> A client instance</param>
    /// <param name="setting_id"> The browsed id</param>
    /// <param name="settings"> The loaded settings for the current action.</param>
    /// <returns>The chosen item</returns>
    public static string? OnSettingBrowsing(IContext context, IFlexClient client, string setting_id,BrowseSettings settings)
    {
        // Check ie its the root folder setting
        if (setting_id == ROOT_FOLDER)
        {
            // Create a browser window and open in a folders only mode
            var browse_window = new FlexBrowseWindowMediator(context, client, new BrowseObjectDefinition[] { BrowseTypes.FOLDER });
            // The current root folder is passed in so the window opens where the previous choice
            // was made.
            var item = DialogUtil.ShowBrowseWindow<Folder>(context, browse_window, settings.RootFolder,settings.BrowseWindowSettings);

            context.Logger.LogInformation("Showing Browse Form");

            if (item != null)
            {
                context.Logger.LogInformation("Item returned = " + item.Handle);
                // The handle, not the display name, is returned, which is what LoadSettings later
                // reads back as RootFolder.
                return item.Handle;
            }
        }

        // Null covers both an unknown setting id and a cancelled window.
        return null;
    }
}
