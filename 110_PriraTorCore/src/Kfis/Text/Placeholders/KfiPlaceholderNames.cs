/*
 * Converts between short placeholder codes such as F2, Z2, G1, H1, V1 and F2@column and their long
 * forms built from field and group names. GetLongName tests groups first, then fields, then '@'
 * suffixes on fields that have EnableOdbcLookup. GetShortName works the other way, comparing
 * case-insensitively and checking fields before groups. Each returns null when nothing matches,
 * and the first match in loop order wins.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Kfis.Text.Placeholders;

public static class KfiPlaceholderNames
{
    const string GROUP_LONG_PREFIX = "Group - ";
    const string GROUP_HITS_COMBINED_LONG_PREFIX = "Group Hits Combined - ";
    const string GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX = "Group Hits Combined Expected Value - ";
    const string ZONE_IMAGE_LONG_PREFIX = "Zone Image - ";

    public static string? GetLongName(string placeholder_text, string uppercase_placeholder_text, KfiConfiguration kfi)
    {
        for (var i = 0; i < kfi.OmrGroups.Count; i++)
        {
            // GetShortName uses the same group name. For example, group index 0 named 'Q1' turns
            // 'G1' into 'Group - Q1'.
            var name = kfi.GroupNameOrDefault(i);
            var number = (i + 1).ToString();

            // Equals is exact, so 'V1' matches only group 1 and never 'V10'.
            if (uppercase_placeholder_text.Equals("V" + number))
                return GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX + name;

            if (uppercase_placeholder_text.Equals("H" + number))
                return GROUP_HITS_COMBINED_LONG_PREFIX + name;

            if (uppercase_placeholder_text.Equals("G" + number))
                return GROUP_LONG_PREFIX + name;
        }

        for (var i = 0; i < kfi.Fields.Count; i++)
        {
            var number = (i + 1).ToString();
            // A null field name gives an empty long name for F and just the prefix for Z.
            var name = kfi.Fields[i].Name ?? string.Empty;

            if (uppercase_placeholder_text.Equals("F" + number))
                return name;

            if (uppercase_placeholder_text.Equals("Z" + number))
                return ZONE_IMAGE_LONG_PREFIX + name;
        }

        for (var i = 0; i < kfi.Fields.Count; i++)
        {
            var field = kfi.Fields[i];

            if (field.EnableOdbcLookup)
            {
                var number = (i + 1).ToString();

                // StartsWith lets any column suffix follow, and the suffix is taken from the
                // original text so its casing survives. For example, 'F3@CustId' on field
                // 'Customer' gives 'Customer@CustId', and 'F30@x' does not match field 3.
                if (uppercase_placeholder_text.StartsWith("F" + number + "@", StringComparison.CurrentCultureIgnoreCase))
                {
                    var suffix = placeholder_text.Substring(("F" + number + "@").Length);

                    return field.Name + "@" + suffix;
                }
            }
        }

        return null;
    }

    public static string? GetShortName(string placeholder_text, string uppercase_placeholder_text, KfiConfiguration kfi)
    {
        for (var i = 0; i < kfi.Fields.Count; i++)
        {
            var number = (i + 1).ToString();
            var name = kfi.Fields[i].Name ?? string.Empty;

            // Matching uses the current culture and ignores case, so 'customer' matches a field
            // named 'Customer' and returns 'F' plus its one-based number.
            if (placeholder_text.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                return "F" + number;

            if (placeholder_text.Equals(ZONE_IMAGE_LONG_PREFIX + name, StringComparison.CurrentCultureIgnoreCase))
                return "Z" + number;
        }

        for (var i = 0; i < kfi.Fields.Count; i++)
        {
            var field = kfi.Fields[i];

            if (field.EnableOdbcLookup)
            {
                // The name-plus-'@' prefix is matched ignoring case and the rest is kept verbatim,
                // so 'customer@CustId' for field 3 gives 'F3@CustId'.
                if (placeholder_text.StartsWith(field.Name + "@", StringComparison.CurrentCultureIgnoreCase))
                {
                    var number = (i + 1).ToString();
                    var suffix = placeholder_text.Substring((field.Name + "@").Length);
                    return "F" + number + "@" + suffix;
                }
            }
        }

        for (var i = 0; i < kfi.OmrGroups.Count; i++)
        {
            var name = kfi.GroupNameOrDefault(i);
            var number = (i + 1).ToString();

            // Whole-string equality means each prefix must be followed by exactly the group's
            // name.
            if (placeholder_text.Equals(GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX + name, StringComparison.CurrentCultureIgnoreCase))
                return "V" + number;

            if (placeholder_text.Equals(GROUP_HITS_COMBINED_LONG_PREFIX + name, StringComparison.CurrentCultureIgnoreCase))
                return "H" + number;

            if (placeholder_text.Equals(GROUP_LONG_PREFIX + name, StringComparison.CurrentCultureIgnoreCase))
                return "G" + number;
        }

        return null;
    }
}
