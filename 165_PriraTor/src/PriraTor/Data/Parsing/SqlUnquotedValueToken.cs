namespace PriraTor.Data.Parsing
{
    public class SqlUnquotedValueToken : SqlIndividualToken
    {
        public SqlUnquotedValueToken(string raw_value)
            : base(raw_value)
        {
        }
    }
}
