/*
 * Turns an empty string into null and returns any other string, null included, unchanged.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Extensions
{
    internal static class StringExtensions
    {
        public static string NullIfEmpty(this string input)
        {
            if (!string.IsNullOrEmpty(input))
                return input;
            // Else return null
            return null;
        }
    }
}
