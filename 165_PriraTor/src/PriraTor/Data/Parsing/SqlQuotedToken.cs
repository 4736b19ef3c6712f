/*
 * Quoted token that keeps the raw text including its quotes and also exposes the inner value.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlQuotedToken : SqlIndividualToken
    {
        public SqlQuotedToken(string raw_value, char opening_quote, char closing_quote)
            : base(raw_value)
        {
            OpeningQuote = opening_quote;
            ClosingQuote = closing_quote;
            // Strips the first and last characters and collapses doubled closing quotes, so [a]]b]
            // gives a]b and 'it''s' gives it's.
            UnquotedValue = raw_value.Substring(1, raw_value.Length - 2).Replace(new string(closing_quote, 2), new string(closing_quote, 1));
        }

        public string UnquotedValue { get; }

        public char OpeningQuote { get; }

        public char ClosingQuote { get; }
    }
}
