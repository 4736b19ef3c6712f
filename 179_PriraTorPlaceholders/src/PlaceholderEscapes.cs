/*
 * Doubles quote characters in a replacement value, so O'Neil becomes O''Neil; null stays null, and
 * DoubleQuotes does nothing when PreventEscapingDoubleQuotes is set.
 */
namespace PriraTor.Placeholders
{
    public static class PlaceholderEscapes
    {
        public static string SingleQuotes(ReplaceResult result)
        {
            return result.Value?.Replace("'", "''");
        }

        public static string DoubleQuotes(ReplaceResult result)
        {
            return result.PreventEscapingDoubleQuotes ? result.Value : result.Value?.Replace("\"", "\"\"");
        }
    }
}
