/*
 * Exception that SearchParser throws for malformed queries, such as empty input, unbalanced
 * parentheses or unsupported operators.
 */
namespace PriraTor.Connectors.Shared.Search.Parsing;

internal class SearchSyntaxException : Exception
{
    public SearchSyntaxException() : base()
    {
    }

    public SearchSyntaxException(string message) : base(message)
    {
    }

    public SearchSyntaxException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
