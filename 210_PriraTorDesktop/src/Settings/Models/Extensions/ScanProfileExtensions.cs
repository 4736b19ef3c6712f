/*
 * Name lookups over scan profiles, case-insensitive under the current culture; ItemByName throws
 * InvalidOperationException when no profile matches.
 */
namespace PriraTor.Desktop.Settings.Models.Extensions;

internal static class ScanProfileExtensions
{
    public static ScanProfileConfiguration ItemByName(this IEnumerable<ScanProfileConfiguration> profiles, string name) => profiles.First(profile => string.Equals(profile.Name, name, StringComparison.CurrentCultureIgnoreCase));

    public static bool ContainsName(this IEnumerable<ScanProfileConfiguration> profiles, string name) => profiles.Any(profile => string.Equals(profile.Name, name, StringComparison.CurrentCultureIgnoreCase));
}
