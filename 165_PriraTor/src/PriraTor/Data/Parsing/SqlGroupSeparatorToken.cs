/*
 * Token for a comma that separates items inside a parenthesised group.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlGroupSeparatorToken : SqlIndividualToken
    {
        public SqlGroupSeparatorToken(string raw_value)
            : base(raw_value)
        {
        }
    }
}
