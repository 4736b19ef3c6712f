/*
 * Token for a single character that no other parser claimed, such as an operator.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlOperatorToken : SqlIndividualToken
    {
        public SqlOperatorToken(string raw_value)
            : base(raw_value)
        {
        }
    }
}
