/*
 * Maps each FileSortModes value to a fixed display label and back, and lists every label for a
 * selection list. The two switches must stay in step, because a value or label missing from either
 * throws ArgumentOutOfRangeException, and GetNames throws too if the enum gains a member with no
 * label.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Settings;

internal static class FileSortModesConverter {
    private const string DATE_ASCENDING = "Date Ascending";
    private const string DATE_DESCENDING = "Date Descending";
    private const string NAME_ASCENDING = "Name Ascending";
    private const string NAME_DESCENDING = "Name Descending";

    /// <summary>
    /// Matching is exact and case-sensitive, so null or any text other than the four labels throws.
    /// </summary>
    public static FileSortModes ConvertFromName(string sort_mode) {
        return sort_mode switch {
            DATE_ASCENDING => FileSortModes.DateAscending,
            DATE_DESCENDING => FileSortModes.DateDescending,
            NAME_ASCENDING => FileSortModes.NameAscending,
            NAME_DESCENDING => FileSortModes.NameDescending,
            _ => throw new ArgumentOutOfRangeException(nameof(sort_mode))
        };
    }

    public static string ConvertToName(FileSortModes sort_mode) {
        return sort_mode switch {
            FileSortModes.DateAscending => DATE_ASCENDING,
            FileSortModes.DateDescending => DATE_DESCENDING,
            FileSortModes.NameAscending => NAME_ASCENDING,
            FileSortModes.NameDescending => NAME_DESCENDING,
            _ => throw new ArgumentOutOfRangeException(nameof(sort_mode))
        };
    }

    public static string[] GetNames() {
        // Labels come out in the order Enum.GetValues returns the members.
        return Enum.GetValues(typeof(FileSortModes))
            .Cast<FileSortModes>()
            .Select(ConvertToName)
            .ToArray();
    }
}
