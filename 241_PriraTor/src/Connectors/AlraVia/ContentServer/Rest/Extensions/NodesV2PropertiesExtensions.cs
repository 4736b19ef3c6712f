/*
 * Reads two class-specific values from the loosely typed AdditionalProperties dictionary of a
 * node's properties. A missing dictionary or key falls back to false or an empty string, so browse
 * code can call these without null checks.
 */
using AlraVia.ContentServer.Rest.Api.Models.Base;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;

internal static class NodesV2PropertiesExtensions
{
    public static bool IsClassSelectable(this NodesV2Properties properties)
    {
        // A missing dictionary or key, or a present value that isn't a bool, means not
        // selectable.
        if (properties.AdditionalProperties != null &&
            properties.AdditionalProperties.TryGetValue("class_selectable", out object? value))
            return value is bool selectable && selectable;

        return false;
    }

    public static string GetClassFileNumber(this NodesV2Properties properties)
    {
        // A present value is passed through Convert.ToString, so a non-string value such as a
        // number is returned as text.
        if (properties.AdditionalProperties != null &&
            properties.AdditionalProperties.TryGetValue("class_file_number", out object? value))
            return Convert.ToString(value);

        return string.Empty;
    }
}
