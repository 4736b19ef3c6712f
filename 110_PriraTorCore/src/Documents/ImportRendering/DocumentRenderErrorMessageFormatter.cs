namespace PriraTor.Core.Documents.ImportRendering;

public class DocumentRenderErrorMessageFormatter
{
    /// <summary>
    ///  Formats a document rendering exception by joining its messages from
    ///  the exception and its nested inner exceptions into a single comma-separated list.
    ///  This is useful when e.g. a PDF renderer fails to render a PDF that has additional problems.
    /// </summary>
    public string Format(Exception ex)
    {
        return string.Join(", ", DocumentRenderErrorMessages(ex));
    }

    private static IEnumerable<string> DocumentRenderErrorMessages(Exception ex)
    {
        var inner_exception = ex;

        // Messages are collected down the chain while exceptions are ImportRenderException, plus
        // the first non-render cause; deeper exceptions are ignored.
        while (inner_exception is ImportRenderException)
        {
            yield return inner_exception.Message;
            inner_exception = inner_exception.InnerException;
        }

        if (inner_exception is not null)
        {
            yield return inner_exception.Message;
        }
    }
}
