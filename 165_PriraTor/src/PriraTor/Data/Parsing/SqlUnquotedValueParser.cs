/*
 * Reads an unquoted value, such as an identifier, number, dotted name, @-prefixed parameter or
 * negative number, made of letters, digits, periods and underscores.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlUnquotedValueParser : SqlParser
    {
        public SqlUnquotedValueParser(CharEnumerator chars)
            : base(chars)
        {
        }

        public override SqlToken Parse()
        {
            // Minus numbers may make expressions ambiguous.  It is more important to support them than allow arbitrary
            // expressions
            if (_chars.Current == '-')
            {
                // A minus starts a value only when a digit follows, so -5 is one token, while in a
                // - b the minus is left to the operator parser.
                if (!_chars.HasNext || !char.IsDigit(_chars.PeekNext()))
                {
                    return(null);
                }
            }
            else if(_chars.Current != '@' &&
                    !IsLetterOrDigitOrPeriodOrUnderscore(_chars.Current))
            {
                return(null);
            }

            var characters = new List<char>
            {
                _chars.Current
            };

            // @ and - are accepted only as the first character; @p.x_1 is one token, and a lone @
            // becomes a one-character token.
            while (_chars.HasNext && 
                (IsLetterOrDigitOrPeriodOrUnderscore(_chars.PeekNext())))
            {
                _chars.MoveNext();
                characters.Add(_chars.Current);
            }

            return new SqlUnquotedValueToken(new string(characters.ToArray()));
        }

        private static bool IsLetterOrDigitOrPeriodOrUnderscore(char value) 
            => char.IsLetterOrDigit(value) ||
               value == '.' || 
               value == '_';
    }
}
