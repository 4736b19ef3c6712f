/*
 * Expands context placeholders in a setting's value; a null setting passes null to the context.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Norvetra.Library;

public static class ISettingExtensions
{
    public static string ReplacePlaceholders(
        this ISetting setting,
        IContext context)
    {
        return context.ReplacePlaceholders(setting?.Value);
    }
}
