/*
 * Turns null or empty strings into null; e.g. "" gives null, "a" stays "a".
 */
namespace PriraTor.Connectors.BlackbaudPayments
{
    internal static class StringExtensions
    {
        public static string? NullIfEmpty(
            this string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
