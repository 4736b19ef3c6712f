/*
 * Base for token parsers that all share and advance one character cursor.
 */
namespace PriraTor.Data.Parsing
{
    public abstract class SqlParser
    {
        protected readonly CharEnumerator _chars;
        public abstract SqlToken Parse();

        public SqlParser(CharEnumerator chars)
        {
            _chars = chars;
        }
    }
}
