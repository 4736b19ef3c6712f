/*
 * Reads a quoted value from a double quote, single quote or opening bracket through its closing
 * quote, treating a doubled closing quote as an escaped character. For any other starting
 * character it returns null so the next parser can try.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PriraTor.Data.Parsing
{
    public class SqlQuotedValueParser : SqlParser
    {
        public SqlQuotedValueParser(CharEnumerator chars)
            : base(chars)
        {
        }

        public override SqlToken Parse()
        {
            var current_char = _chars.Current;
            char closing_quote;
            switch (current_char)
            {
                case '"':
                case '\'':
                    closing_quote = current_char;
                    break;
                case '[':
                    closing_quote = ']';
                    break;
                default:
                    return (null);
            }

            // The opening quote is included so that the token text is the exact source span.
            var characters = new List<char> { _chars.Current };

            while (true)
            {
                if (!_chars.MoveNext())
                {
                    // An unterminated value such as 'abc raises an error instead of producing a
                    // token.
                    throw new SyntaxErrorException();
                }

                characters.Add(_chars.Current);

                if (_chars.Current == closing_quote)
                {
                    // A doubled closing quote stays in the text and scanning continues, so 'a''b'
                    // is one token; for brackets only ]] escapes.
                    if (_chars.HasNext && _chars.PeekNext() == closing_quote)
                    {
                        // Handle double quote escapes
                        _chars.MoveNext();
                        characters.Add(_chars.Current);
                        continue;
                    }
                    break;
                }
            }

            // current_char is still the opening quote captured before the loop, because
            // _chars.Current has since moved.
            return(new SqlQuotedToken(new string(characters.ToArray()), current_char, closing_quote));
        }
    }
}
