using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Logging;
using PriraTor.IO;

namespace PriraTor.Core.Settings;

/// <summary>
/// Performs common name modification operations specific to the need for unique names in an application settings
/// context:
/// * Removing unsafe/invalid name characters
/// * Suggesting new names when multiple items with similar names are expected to exist
/// </summary>
public class SettingsItemNameUtil
{
    /// <summary>
    /// Suggests a new name based on the existing name by incrementing the existing numbered suffix (or starting a new
    /// one with 2), in which the result is guaranteed to be unique amongst the existing items in the collection
    /// provided
    /// </summary>
    public static string SuggestNewName(string current_name, IEnumerable<string> existing_names)
    {
        string new_name = string.Empty;

        // Only a one or two digit trailing number counts as a suffix, so "Scan 123" is treated as
        // a plain name and becomes "Scan 123 2".
        Match regexp_match = Regex.Match(current_name, @"(.+)\s+(\d{1,2})$");

        // Starts at 1 so the first candidate for an unnumbered name is 2, e.g. "Scan" gives "Scan
        // 2" and "Scan 7" gives "Scan 8".
        int modifier_int = 1;

        if (regexp_match.Success)
        {
            current_name = regexp_match.Groups[1].Value;

            modifier_int = int.Parse(regexp_match.Groups[2].Value);
        }

        // Tries increasing numbers until none matches an existing name ignoring case; a null list
        // accepts the first candidate.
        do
        {
            modifier_int++;

            new_name = $"{current_name} {modifier_int}";

        } while
        (
            existing_names != null
            &&
            existing_names.Any(n => String.Equals(n, new_name, StringComparison.CurrentCultureIgnoreCase ))
        );

        return new_name;
    }

    /// <summary>
    /// Removes characters that explicitly unsafe for use as name or a file or (more likely these days) are just plain
    /// annoying or problematic
    /// </summary>
    public static string RemoveInvalidNameCharacters(string original_name)
    {
        string new_name = original_name;

        // Tabs become spaces first, so words split by a tab stay apart once filename characters
        // are stripped.
        new_name = Regex.Replace(new_name, @"\t", " ");
        new_name = new InvalidCharacters(LoggerFactory.Instance.CreateLogger("SettingsItemNameUtil"))
            .RemoveFromFilename(new_name);
        // Square brackets are removed as well, even though they are legal in file names.
        new_name = Regex.Replace(new_name, @"\[|\]", string.Empty);
        // Trimmed last so that spaces left by the earlier removals do not remain at the ends.
        new_name = new_name.Trim();

        return new_name;
    }
}
