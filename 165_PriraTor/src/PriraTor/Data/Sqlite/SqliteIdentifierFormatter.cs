/*
 * Quotes SQLite identifiers in square brackets, doubling any closing bracket, and reverses this
 * when unquoting.
 */
using System;

namespace PriraTor.Data.Sqlite
{
    public class SqliteIdentifierFormatter : ISqlIdentifierFormatter
    {
        public string Quote(string unquoted_identifier)
        {
            // Null and empty input are returned unchanged.
            if (String.IsNullOrEmpty(unquoted_identifier))
            {
                return (unquoted_identifier);
            }
            else
            {
                // For example, a]b becomes [a]]b].
                return ("[" + unquoted_identifier.Replace("]", "]]") + "]");
            }
        }

        public string Unquote(string quoted_identifier)
        {
            if (String.IsNullOrEmpty(quoted_identifier))
            {
                return (quoted_identifier);
            }
            // Text not wrapped in brackets is returned as is, so unquoting a plain name leaves it
            // unchanged; [a]]b] unquotes to a]b.
            if (!quoted_identifier.StartsWith("[", StringComparison.OrdinalIgnoreCase) || 
                !quoted_identifier.EndsWith("]", StringComparison.OrdinalIgnoreCase))
            {
                return (quoted_identifier);
            } 
            return quoted_identifier.Substring(1, quoted_identifier.Length - 2).Replace("]]", "]");
        }
    }
}
