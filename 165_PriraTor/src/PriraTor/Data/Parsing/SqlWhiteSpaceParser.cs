/*
 * Gathers a run of consecutive whitespace into one token, and returns null when the current
 * character is not whitespace so other parsers can try.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlWhiteSpaceParser : SqlParser
    {
        public SqlWhiteSpaceParser(CharEnumerator chars)
        : base(chars)
        {
        }

        public override SqlToken Parse()
        {
            if (!char.IsWhiteSpace(_chars.Current))
            {
                return(null);
            }

            var chars = new List<char>
            {
                _chars.Current
            };

            // Peeks before moving so the cursor ends on the last whitespace character, which is
            // what the tokenizer's MoveNext expects.
            while (_chars.HasNext && char.IsWhiteSpace(_chars.PeekNext()))
            {
                _chars.MoveNext();
                chars.Add(_chars.Current);
            }

            return new SqlWhitespaceToken(new string(chars.ToArray()));
        }
    }
}
