/*
 * Lists four kinds of token for SQL query text.
 */
namespace PriraTor.AuthorityServer.LookupTables
{
    public enum SqlQueryTokenType
    {
        Literal,
        Parantheses,
        Semicolon,
        WhiteSpace
    }
}
