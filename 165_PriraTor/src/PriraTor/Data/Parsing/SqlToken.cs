/*
 * Root of all tokens; each one can reproduce its source text through RawValue.
 */
namespace PriraTor.Data.Parsing
{
    public abstract class SqlToken
    {
        public abstract string RawValue { get; }
    }
}
