/*
 * Builds a text search string from property=value clauses, escaping and quoting each value. For
 * example, AndPropertyEqualTo("title", "my doc") then AndPropertyEqualTo("number", "A,1") builds
 * title="my doc" and number=A\,1.
 */
using System.Text;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    internal sealed class TextQueryBuilder
    {
        private readonly StringBuilder _sb = new();

        /// <summary>
        /// Clauses are joined with " and " between them, so each call adds a further condition
        /// after the previous text.
        /// </summary>
        public TextQueryBuilder AndPropertyEqualTo(string property, string value)
        {
            if (_sb.Length > 0)
            {
                _ = _sb.Append(" and ");
            }

            _ = _sb.Append(property);
            _ = _sb.Append('=');
            _ = _sb.Append(EscapeAndEncloseText(value));

            return this;
        }

        public string Build() => _sb.ToString();

        /// <summary>
        /// Puts a backslash before each double quote, comma and backslash. Adds enclosing double
        /// quotes only when the value contains a space character or is empty; null counts as empty
        /// and becomes "".
        /// </summary>
        private static StringBuilder EscapeAndEncloseText(string input)
        {
            var sb = new StringBuilder();
            var add_quotes = false;

            var s = input ?? string.Empty;
            foreach (var c in s)
            {
                if (c == ' ')
                {
                    add_quotes = true;
                }
                else if (c is '\"' or ',' or '\\')
                {
                    _ = sb.Append('\\');
                }

                _ = sb.Append(c);
            }

            // Without quotes an empty value would leave the clause ending in a bare equals sign.
            if (sb.Length == 0 || add_quotes)
            {
                _ = sb.Insert(0, '\"');
                _ = sb.Append('\"');
            }

            return sb;
        }
    }
}
