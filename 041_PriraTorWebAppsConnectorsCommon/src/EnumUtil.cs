/*
 * Maps enum members to and from display text, using a member's DescriptionAttribute when it has
 * one and its name otherwise. Lookups from text walk every value of the enum and compare its
 * description case-insensitively in the current culture, so the first match in declaration order
 * wins. TryGetValue reports failure through its return value, while GetValue throws. The array
 * forms split or join on a delimiter and pass null straight through.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.WebApps.Connectors.Common
{
    public static class EnumUtil
    {
        public static bool TryGetValue<T>(string description, out T valueOut) where T : Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetDescription<T>(value), description, StringComparison.CurrentCultureIgnoreCase))
                {
                    valueOut = value;
                    return true;
                }
            }

            // default(T) is the enum's zero value, which need not be a declared member.
            valueOut = default(T);
            return false;
        }

        public static T GetValue<T>(string description) where T : Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetDescription<T>(value), description, StringComparison.CurrentCultureIgnoreCase))
                {
                    return value;
                }
            }
            // Throws a plain Exception carrying the text that was not found, not a more specific
            // type.
            throw new Exception($"Description not found: {description}");
        }
        public static T[] GetValues<T>(string description, string delimiter = ",") where T : Enum
        {
            if (string.IsNullOrEmpty(description))
            {
                return null;
            }
            // Empty pieces from doubled or trailing delimiters are dropped, so "A,,B" yields two
            // lookups. Spaces are kept, though, so in "A, B" the second piece is " B".
            return description.Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries).Select(i => GetValue<T>(i)).ToArray();
        }

        public static string GetDescription<T>(T value) where T : Enum
        {
            // Finds the member by the value's name, so the value must be a single declared member.
            // For anything else, GetMember returns an empty array and indexing [0] throws.
            var attributes = typeof(T).GetMember(value.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return ((DescriptionAttribute)attributes[0]).Description;
            }

            return value.ToString();
        }

        public static string GetDescription<T>(T[] values, string delimiter = ",") where T : Enum
        {
            if (values == null)
            {
                return null;
            }
            // For example, two values described "Open" and "Closed" join to "Open,Closed", which
            // GetValues can split back.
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
}
