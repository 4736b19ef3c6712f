// Missing from the shipped part; joined from the copy in 146 (Shared/Search/Parsing).
namespace PriraTor.WebApps.Connectors.Search.Parsing;

public class SearchSyntaxException : Exception
{
    /// <summary>
    /// Standard exception constructors so it can be thrown and wrapped like any other exception.
    /// </summary>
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
