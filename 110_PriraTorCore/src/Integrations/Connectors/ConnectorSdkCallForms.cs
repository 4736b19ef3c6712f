// The connector SDK calls in the forms Core's built-in connectors write them (other parameter names than the SDK's):
// each hands on to the SDK member it names.
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors;

internal static class ConnectorSdkCallForms
{
    /// <summary>A browse setting whose default (empty) value is given.</summary>
    public static bool AddBrowseSetting(this ISettings settings, string id, string display_name, string tooltip,
                                        ConnectorBrowseButtons browse_button_type, string empty_value) =>
        settings.AddBrowseSetting(id, display_name, tooltip, browse_button_type, ConnectorEditModes.FreeFormEntry, empty_value);

    /// <summary>A browse setting named by name, display name, description and browse button.</summary>
    public static bool AddBrowseSetting(this ISettings settings, string name, string display_name, string description,
                                        ConnectorBrowseButtons action_override) =>
        settings.AddBrowseSetting(name, display_name, description, action_override, ConnectorEditModes.FreeFormEntry);

    /// <summary>Placeholders replaced, with each replaced value passed through escapeResult.</summary>
    public static string? ReplacePlaceholders(this IContext context, string? input_text, Func<string, string> escapeResult) =>
        context.ReplacePlaceholders(input_text, null, escapeResult);
}
