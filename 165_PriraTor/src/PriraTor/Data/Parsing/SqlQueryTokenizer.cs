/*
 * Turns a query string into a flat list of tokens by offering each position to the parsers in a
 * fixed order.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlQueryTokenizer
    {
        public IList<SqlToken> Parse(string query)
        {
            var char_enumerator = new CharEnumerator(query);
            // The parsers share one enumerator, and each leaves it on the last character it
            // consumed; order matters because the first non-null result wins and the operator
            // parser accepts anything.
            var parsers = new SqlParser[]
            {
                new SqlWhiteSpaceParser(char_enumerator),
                new SqlQuotedValueParser(char_enumerator),
                new SqlUnquotedValueParser(char_enumerator),
                new SqlOperatorParser(char_enumerator)
            };

            var tokens = new List<SqlToken>();

            while (char_enumerator.MoveNext())
            {
                // Select is lazy, so parsers after the first success are not called and cannot
                // move the cursor.
                var token = parsers.Select(p => p.Parse()).FirstOrDefault(t => t != null);
                if (token == null)
                {
                    // Can not parse char
                    throw new System.InvalidOperationException();
                }
                else
                {
                    tokens.Add(token);
                }
            }

            return (tokens);
        }
    }
}
