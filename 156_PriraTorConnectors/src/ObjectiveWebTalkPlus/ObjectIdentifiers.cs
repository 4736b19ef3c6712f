/*
 * Regex checks on identifier strings: an optional lowercase prefix, one or two capitals, then 1 to
 * 30 digits. IsCatalogue requires a 'c' prefix, and StartsWithAny ignores trailing text, so
 * 'fA12x' passes.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    public static class ObjectIdentifiers
    {
        public static bool IsAny(string input)
        {
            return Regex.IsMatch(input, @"^[a-z]*[A-Z]{1,2}\d{1,30}$");
        }

        public static bool StartsWithAny(string input)
        {
            return Regex.IsMatch(input, @"^[a-z]*[A-Z]{1,2}\d{1,30}");
        }

        public static bool IsCatalogue(string input)
        {
            return Regex.IsMatch(input, @"^c[A-Z]{1,2}\d{1,30}$");
        }
    }
}
