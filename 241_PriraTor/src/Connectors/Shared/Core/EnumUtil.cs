/*
 * Maps enum values to and from the text of their DescriptionAttribute, falling back to the member
 * name when a member has no such attribute. The text lookups scan the members through
 * GetDescription in Enum.GetValues order, compare with current-culture case-insensitive rules and
 * take the first match. The array forms split or join on a delimiter and pass null through.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core;

internal static class EnumUtil
{
    /// <summary>
    /// Returns false and sets value_out to default when no description matches, where GetValue
    /// would throw.
    /// </summary>
    public static bool TryGetValue<T>(this string description, out T value_out) where T : Enum
    {
        foreach (T value_i in Enum.GetValues(typeof(T)).Cast<T>())
        {
            if (string.Equals(GetDescription(value_i), description, StringComparison.CurrentCultureIgnoreCase))
            {
                value_out = value_i;
                return true;
            }
        }

        value_out = default;
        return false;
    }

    public static T GetValue<T>(this string description) where T : Enum
    {
        foreach (T value_i in Enum.GetValues(typeof(T)).Cast<T>())
        {
            if (string.Equals(GetDescription(value_i), description, StringComparison.CurrentCultureIgnoreCase))
            {
                return value_i;
            }
        }

        // No member matched. Callers that need a lookup which cannot throw use TryGetValue.
        throw new Exception("Description not found: " + description);
    }
    
    public static T[] GetValues<T>(string description, string delimiter = ",") where T : Enum
    {
        if (string.IsNullOrEmpty(description))
        {
            return null;
        }

        // Empty pieces are dropped, so "A,,B" yields two values. Any piece that matches no
        // description makes GetValue throw, and the whole call fails.
        return description.Split([delimiter], StringSplitOptions.RemoveEmptyEntries).Select(i => GetValue<T>(i)).ToArray();
    }

    public static string GetDescription<T>(this T value) where T : Enum
    {
        // Finds the member named by value.ToString() and reads only the attributes declared
        // directly on it, because inherit is false.
        object[] search_result = typeof(T).GetMember(value.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

        if (search_result != null && search_result.Length > 0)
        {
            // retrieve the attribute value
            return ((DescriptionAttribute)search_result[0]).Description;
        }

        return value.ToString();
    }

    public static string GetDescription<T>(T[] values, string delimiter = ",") where T : Enum
    {
        if (values == null)
        {
            return null;
        }

        return string.Join(delimiter, values.Select(i => GetDescription(i)));
    }

    public static string[] GetDescriptions<T>(T[] values) where T : Enum
    {
        if (values == null)
        {
            return null;
        }

        return values.Select(i => GetDescription(i)).ToArray();
    }
}
