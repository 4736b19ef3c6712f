using PriraTor.Core.Integrations;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

/// <summary>
/// The named form the data source editor calls its action provider in: the extension data is named instance, and the
/// load asks for hidden settings to be filtered (the settings keep their Visible flag, which the settings presenter
/// shows by, so the provider's own load is used as it is).
/// </summary>
internal static class ActionProviderCallerForms
{
    public static IIntegrationSettings LoadSettings(this IIntegrationActionProvider<object> provider, IntegrationContext context, ActionSettingsContainer settings_source,
        object? instance, bool filter_hidden)
        => provider.LoadSettings(context, settings_source, instance!, true);

    public static void SaveSettings(this IIntegrationActionProvider<object> provider, IntegrationContext context, ActionSettingsContainer settings_source,
        IIntegrationSettings action_settings, object? instance)
        => provider.SaveSettings(context, settings_source, action_settings, instance!);

    public static void OnSettingBrowsing(this IIntegrationActionProvider<object> provider, IntegrationContext context, IIntegrationSettings? connection_settings,
        IIntegrationSettings action_settings, object? instance, string setting_id, ref string current_value, ref bool cancel_change)
        => provider.OnSettingBrowsing(context, connection_settings, action_settings, instance!, setting_id, ref current_value, ref cancel_change);

    public static void OnSettingChanging(this IIntegrationActionProvider<object> provider, IntegrationContext context, IIntegrationSettings? connection_settings,
        IIntegrationSettings action_settings, object? instance, string setting_id, string previous_value, ref string new_value, ref bool cancel_change)
        => provider.OnSettingChanging(context, connection_settings, action_settings, instance!, setting_id, previous_value, ref new_value, ref cancel_change);
}
