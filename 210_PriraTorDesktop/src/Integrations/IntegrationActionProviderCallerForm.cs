namespace PriraTor.Core.Integrations;

/// <summary>
/// The form the job, grid and route editors load and save an action's settings in: with no extension data
/// (the editors' providers take none), handed on to the provider with null.
/// </summary>
internal static class IntegrationActionProviderCallerForm
{
    public static IIntegrationSettings LoadSettings<TExtensionData>(this IIntegrationActionProvider<TExtensionData> provider,
        IntegrationContext context, ActionSettingsContainer settings_source) where TExtensionData : class
        => provider.LoadSettings(context, settings_source, null!);

    public static void SaveSettings<TExtensionData>(this IIntegrationActionProvider<TExtensionData> provider,
        IntegrationContext context, ActionSettingsContainer settings_source, IIntegrationSettings action_settings) where TExtensionData : class
        => provider.SaveSettings(context, settings_source, action_settings, null!);
}
