/*
 * Defines the single Max Results option that both browse actions offer and reads it back into a
 * BrowseSettings record.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

public record BrowseSettings
{
    public int MaxResults { get; init; }
}

public static class BrowseSettingsManager
{
    /// <summary>
    /// The key is used both when defining and when reading the setting, so the two stay in step.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    public static bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // The "200" text-box default matches the 200 passed to ValueAsInt32 in LoadSettings.
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results",
            "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");

        return true;
    }

    public static BrowseSettings LoadSettings(ISettings action_settings)
    {
        return new BrowseSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };
    }
}
