/*
 * Fallback parser that turns any single character into a token: parentheses and commas get their
 * own token types, and everything else becomes a one-character operator.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlOperatorParser : SqlParser
    {
        public SqlOperatorParser(CharEnumerator chars)
            : base(chars)
        {
        }

        public override SqlToken Parse()
        {
            var current_char = _chars.Current;

            switch (current_char)
            {
                case '(':
                    return (new SqlGroupingToken(true));
                case ')':
                    return (new SqlGroupingToken(false));
                case ',':
                    return (new SqlGroupSeparatorToken(","));
                default:
                    // Never returns null, so this parser must stay last in the tokenizer's list; a
                    // multi-character operator such as <= becomes two tokens.
                    return (new SqlOperatorToken(_chars.Current.ToString()));
            }
        }
    }
}
