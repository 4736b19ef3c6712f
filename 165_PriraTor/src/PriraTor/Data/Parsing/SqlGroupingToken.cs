/*
 * Token for an opening or closing parenthesis, chosen by the flag.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlGroupingToken : SqlIndividualToken
    {
        public SqlGroupingToken(bool open)
            : base(open ? "(" : ")")
        {
        }
    }
}
