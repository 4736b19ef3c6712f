/*
 * Token for a run of whitespace, kept so the query text can be rebuilt.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlWhitespaceToken : SqlIndividualToken
    {
        public SqlWhitespaceToken(string raw_value)
            : base(raw_value)
        {
        }
    }
}
