using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

/// <summary>
/// The setting calls this connector's searches make in their own form: a text setting with its initial value, a list
/// setting with its items (a blank value leaves the criterion out).
/// </summary>
internal static class SettingsExtensions
{
    public static bool AddTextSetting(this ISettings settings, string id, string display_name, string tooltip, string initial_value) =>
        settings.AddTextSetting(id, display_name, tooltip, ConnectorTextBoxValidations.NoValidation, initial_value);

    public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip, IEnumerable<string> items) =>
        settings.AddListSetting(id, display_name, tooltip, ConnectorEditModes.FreeFormEntry, string.Empty, items);
}
