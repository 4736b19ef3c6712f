/*
 * Contract for wrapping a SQL identifier in quotes and for removing those quotes again.
 */
namespace PriraTor.Data
{
    public interface ISqlIdentifierFormatter
    {
        string Quote(string unquoted_identifier);

        string Unquote(string quoted_identifier);
    }
}
