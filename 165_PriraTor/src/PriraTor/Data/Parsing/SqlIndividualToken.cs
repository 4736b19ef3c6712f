/*
 * Base for leaf tokens that keep the exact source text they were parsed from and return it
 * unchanged as RawValue.
 */
namespace PriraTor.Data.Parsing
{
    public class SqlIndividualToken : SqlToken
    {
        private string _rawValue;

        public override string RawValue
        {
            get { return (_rawValue); }
        }

        public SqlIndividualToken(string raw_value)
        {
            _rawValue = raw_value;
        }
    }
}
