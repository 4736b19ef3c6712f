using System.Text.Json;

namespace PriraTor.Connectors.iManageWork.Extensions;

/// <summary>
/// Extension methods for strings
/// </summary>
internal static class StringExtensions
{
    /// <summary>
    /// Returns null if <paramref name="input"/> is an empty string, otherwise returns <paramref name="input"/>.
    /// Helps maintain a "no data is null" coding style.
    /// </summary>
    /// <param name="input">The input text</param>
    /// <returns>null, if <paramref name="input"/> is null or empty, otherwise <paramref name="input"/></returns>
    public static string? NullIfEmpty(this string? input)
    {
        // Only the empty string maps to null. Null stays null, and whitespace such as " " is
        // returned unchanged.
        return input == string.Empty
            ? null
            : input;
    }
}
