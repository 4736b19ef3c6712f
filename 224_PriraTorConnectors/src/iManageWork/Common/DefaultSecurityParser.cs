using System;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// Helper class for parsing the default security value from the config
/// </summary>
internal static class DefaultSecurityParser
{
    /// <summary>
    /// Parses the default security setting
    /// </summary>
    /// <param name="input_value">The default security value</param>
    /// <returns>The parsed default security, or null if no value was given</returns>
    public static DefaultSecurity? ParseOrNull(
        string? input_value)
    {
        // Null and empty both mean no setting was given and return null. Whitespace is not treated
        // as empty and fails in the switch below.
        if (string.IsNullOrEmpty(input_value))
        {
            return null;
        }

        // Matching is case-insensitive, so "Private" and "PUBLIC" are accepted. Any other value
        // throws.
        return input_value.ToLowerInvariant() switch
        {
            "private" => DefaultSecurity.Private,
            "public" => DefaultSecurity.Public,
            "view" => DefaultSecurity.View,
            _ => throw new Exception("Default security value " + input_value + " is not supported")
        };
    }
}
