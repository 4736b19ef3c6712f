using System.ComponentModel;

namespace PriraTor.Connectors.Shared.Core;

/// <summary>
/// A util for working with enums and their descriptions
/// </summary>
internal static class EnumUtil
{
    /// <summary>
    /// Attempt to get a value by looking for a description that matches the passed in value.
    /// </summary>
    /// <returns>False - if no description is set that matches the passed in description result will equal the default Enum type.<br />
    /// True - if found a value will be set to the enum value that the description matches for.<br /></returns>
    public static bool TryGetValue<T>(string? description, out T value_out) where T : Enum
    {
        // Each value is looked up in turn, so the first member whose description matches wins; a
        // null description never matches, since GetDescription returns a string.
        foreach (T value in Enum.GetValues(typeof(T)))
        {
            if (String.Equals(GetDescription(value), description, StringComparison.CurrentCultureIgnoreCase))
            {
                // Done, set the value as output and return
                value_out = value;
                return true;
            }
        }

        value_out = default!;
        return false;
    }

    /// <summary>
    /// Try to find a mapped Enum value for a description description set.
    /// </summary>
    /// <exception cref="Exception">If no values match the passed in description.</exception>
    public static T GetValue<T>(string description) where T : Enum
    {
        foreach (T value in Enum.GetValues(typeof(T)))
        {
            if (String.Equals(GetDescription(value), description, StringComparison.CurrentCultureIgnoreCase))
            {
                // Done, return the value
                return value;
            }
        }

        // Case is ignored using the current culture, so results can vary with the thread's
        // culture.
        throw new Exception($"Description not found: {description}");
    }

    /// <summary>
    /// Try to find an array of mapped Enum values given a comma delimited string of descriptions.
    /// </summary>
    /// <returns>Null - if the description is null or empty.</returns>
    /// <exception cref="Exception">If any of the descriptions does not match a value.</exception>
    public static T[]? GetValues<T>(string? description, string delimiter = ",") where T : Enum
    {
        // Entries are not trimmed, so "a, b" looks up " b" and throws unless a description has
        // that leading space.
        return String.IsNullOrEmpty(description)
            ? null
            : description.Split([delimiter], StringSplitOptions.RemoveEmptyEntries).Select(i => GetValue<T>(i)).ToArray();
    }

    /// <summary>
    /// Get an string description for a given Enum value.
    /// </summary>
    /// <remarks>If there is no description mapped to the Enum value the .ToString is used instead.</remarks>
    public static string GetDescription<T>(T value) where T : Enum
    {
        // Looks up the member by name; a value that combines flags or is not defined has no such
        // member, and indexing [0] then throws.
        var field = typeof(T).GetMember(value.ToString())[0];
        var attribs = field.GetCustomAttributes(typeof(DescriptionAttribute), inherit: false);
        if (attribs != null && attribs.Length > 0)
        {
            return ((DescriptionAttribute)attribs[0]).Description;
        }

        return value.ToString();
    }

    /// <summary>
    /// Convert all passed in mapped Enum's to a comma separated string of their descriptions.
    /// </summary>
    /// <returns>Null - if the passed in value is null.</returns>
    public static string? GetDescription<T>(T[]? values, string delimiter = ",") where T : Enum
    {
        // An empty array yields an empty string, not null.
        return values == null
            ? null
            : String.Join(delimiter, values.Select(i => GetDescription(i)));
    }

    /// <summary>
    /// Convert all passed in mapped Enum's to an array of their descriptions.
    /// </summary>
    /// <returns>Null - if the passed in value is null.</returns>
    public static string[]? GetDescriptions<T>(T[]? values) where T : Enum
    {
        return values == null
            ? null
            : values.Select(i => GetDescription(i)).ToArray();
    }
}
