/*
 * Translates between short KFI placeholder names, made of a letter and a 1-based position, and
 * long names built from the configured group and field names. G, H and V refer to OMR groups
 * (plain, hits combined, and hits combined expected value), F and Z refer to fields (value and
 * zone image), and F<n>@key refers to a replacement key of a field that has ODBC lookup enabled.
 * GetLongName and GetShortName map in opposite directions over the same KfiConfiguration; both
 * scan in a fixed order and return the first match, or null when nothing matches. Positions follow
 * list order, so reordering fields or groups changes what a short placeholder points to.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Kfis.Placeholders;

public static class KfiPlaceholderNames
{
    /// <summary>
    /// These prefixes are used in both directions, so changing one changes both the long names that
    /// are produced and the long names that are recognised.
    /// </summary>
    private const string GROUP_LONG_PREFIX = "Group - ";
    private const string GROUP_HITS_COMBINED_LONG_PREFIX =
        "Group Hits Combined - ";
    private const string GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX =
        "Group Hits Combined Expected Value - ";
    private const string ZONE_IMAGE_LONG_PREFIX = "Zone Image - ";

    /// <summary>
    /// Retrieves the long name associated with a given placeholder text based
    /// on KFI configuration.
    /// </summary>
    /// <remarks>This method checks the provided placeholder text against
    /// various KFI configuration types to find the corresponding long
    /// name. It handles both short and long placeholder formats and returns
    /// null if the placeholder text does not match any known patterns.</remarks>
    /// <param name="placeholder_text">The original placeholder text to be
    /// converted into its long name representation. This text is used to
    /// identify the appropriate name based on the current KFI configuration.</param>
    /// <param name="uppercase_placeholder_text">The uppercase version of the
    /// placeholder text. This parameter is derived from the placeholder_text
    /// and is used for case-insensitive comparisons.</param>
    /// <param name="kfi">The KFI configuration object containing the various
    /// settings that dictate how placeholder names are generated. This
    /// includes OMR groups, fields, and other relevant configurations.</param>
    /// <returns>The long name associated with the provided placeholder text if
    /// it matches any known patterns; otherwise, null if no match is
    /// found. This return value is critical for ensuring that the correct name
    /// is used in various contexts.</returns>
    public static string? GetLongName(
        string placeholder_text,
        string uppercase_placeholder_text,
        KfiConfiguration kfi)
    {
        for (int idx = 0; idx < kfi.OmrGroups.Count; idx++)
        {
            string group_name = kfi.GroupNameOrDefault(idx);
            // Short names are 1-based, so the group at index 0 answers to G1, H1 and V1.
            string placeholder_name = (idx + 1).ToString();

            // The comparison uses the caller's uppercase text with exact equality, so 'h2' has to
            // arrive as 'H2'. With a group named Totals at index 1, 'H2' yields 'Group Hits
            // Combined - Totals'.
            if (uppercase_placeholder_text.Equals($"V{placeholder_name}"))
            {
                return $"{GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX}{group_name}";
            }

            if (uppercase_placeholder_text.Equals($"H{placeholder_name}"))
            {
                return $"{GROUP_HITS_COMBINED_LONG_PREFIX}{group_name}";
            }

            if (uppercase_placeholder_text.Equals($"G{placeholder_name}"))
            {
                return $"{GROUP_LONG_PREFIX}{group_name}";
            }
        }

        // {f1} value of field 1, {f1@Field 1} also value of field 1
        // {z1} zone image of field 1, {f1@Zone Image - Field 1} also zone
        // image of field 1

        for (int idx = 0; idx < kfi.Fields.Count; idx++)
        {
            string placeholder_name = (idx + 1).ToString();
            // A null field name is treated as empty, so F<n> for an unnamed field returns an empty
            // string rather than null, and a caller can still tell that apart from no match.
            string field_name = kfi.Fields[idx].Name ?? string.Empty;

            if (uppercase_placeholder_text.Equals($"F{placeholder_name}"))
            {
                return field_name;
            }

            if (uppercase_placeholder_text.Equals($"Z{placeholder_name}"))
            {
                return $"{ZONE_IMAGE_LONG_PREFIX}{field_name}";
            }
        }

        // {f1@replacement_key} replacement value of field 1
        // {zone image of field 1@replacement_key} also replacement value of
        // field 1

        for (int idx = 0; idx < kfi.Fields.Count; idx++)
        {
            KfiFieldConfiguration field = kfi.Fields[idx];
            // Only fields with ODBC lookup enabled accept the @key form; for any other field,
            // F<n>@key falls through and the method returns null.
            if (field.EnableOdbcLookup)
            {
                string placeholder_name = (idx + 1).ToString();

                // The trailing '@' closes the prefix, so F1@ does not also match F10@key.
                if (uppercase_placeholder_text
                    .StartsWith($"F{placeholder_name}@",
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    // The key is sliced from the original text rather than the uppercase copy so
                    // that its case is kept. For example, 'f2@CustName' with field 2 named
                    // Customer gives 'Customer@CustName'.
                    string replacement_key =
                        placeholder_text[$"F{placeholder_name}@".Length..];
                    return $"{field.Name}@{replacement_key}";
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Converts a long placeholder format to its short name equivalent based on
    /// KFI configuration.
    /// </summary>
    /// <remarks>This method checks the provided placeholder text against
    /// various KFI configuration types to find a matching short name. It
    /// handles different placeholder formats, including those for fields, zone
    /// images, and group hits. If no match is found, it returns null.</remarks>
    /// <param name="placeholder_text">The full placeholder text in long format
    /// that needs to be converted to its short name.</param>
    /// <param name="uppercase_placeholder_text">The uppercase version of the
    /// placeholder text, used for consistent comparison with configuration
    /// values.</param>
    /// <param name="kfi">The KFI configuration object that contains the
    /// necessary information to determine the short name for the given
    /// placeholder.</param>
    /// <returns>The short name corresponding to the provided placeholder text
    /// if a match is found; otherwise, returns null. The returned short name
    /// can be used for further processing in the application.</returns>
    public static string? GetShortName(
        string placeholder_text,
        string uppercase_placeholder_text,
        KfiConfiguration kfi)
    {
        // Only placeholder_text is consulted in this direction, using culture-aware
        // case-insensitive comparison, and fields are checked before groups.
        for (int idx = 0; idx < kfi.Fields.Count; idx++)
        {
            string placeholder_name = (idx + 1).ToString();
            string field_name = kfi.Fields[idx].Name ?? string.Empty;

            // A plain field name such as 'Customer' at index 0 gives 'F1', and 'Zone Image -
            // Customer' gives 'Z1'.
            if (placeholder_text.Equals(field_name,
                    StringComparison.CurrentCultureIgnoreCase))
            {
                // {f1@Field 1}
                return $"F{placeholder_name}";
            }

            if (placeholder_text
                .Equals($"{ZONE_IMAGE_LONG_PREFIX}{field_name}",
                    StringComparison.CurrentCultureIgnoreCase))
            {
                // {f1@Zone Image - Field 1}
                return $"Z{placeholder_name}";
            }
        }

        for (int idx = 0; idx < kfi.Fields.Count; idx++)
        {
            KfiFieldConfiguration field = kfi.Fields[idx];
            // With field 2 named Customer and ODBC lookup enabled, 'Customer@CustName' keeps the
            // text after 'Customer@' as the key and gives 'F2@CustName'. When several fields
            // qualify, the first one in list order wins.
            if (field.EnableOdbcLookup &&
                placeholder_text.StartsWith($"{field.Name}@",
                    StringComparison.CurrentCultureIgnoreCase))
            {
                string placeholder_name = (idx + 1).ToString();
                string replacement_key =
                    placeholder_text[$"{field.Name}@".Length..];
                return $"F{placeholder_name}@{replacement_key}";
            }
        }

        for (int idx = 0; idx < kfi.OmrGroups.Count; idx++)
        {
            string group_name = kfi.GroupNameOrDefault(idx);
            string placeholder_name = (idx + 1).ToString();

            if (placeholder_text.Equals(
                    $"{GROUP_HITS_COMBINED_EXPECTED_VALUE_LONG_PREFIX}{group_name}",
                    StringComparison.CurrentCultureIgnoreCase))
            {
                // {Group Hits Combined Expected Value - Group 1}
                return $"V{placeholder_name}";
            }

            if (placeholder_text.Equals(
                    $"{GROUP_HITS_COMBINED_LONG_PREFIX}{group_name}",
                    StringComparison.CurrentCultureIgnoreCase))
            {
                // {Group Hits Combined - Group 1}
                return $"H{placeholder_name}";
            }

            // should be last since other placeholders contains group name
            if (placeholder_text.Equals(
                    $"{GROUP_LONG_PREFIX}{group_name}",
                    StringComparison.CurrentCultureIgnoreCase))
            {
                // {Group - Group 1}
                return $"G{placeholder_name}";
            }
        }

        return null;
    }
}
