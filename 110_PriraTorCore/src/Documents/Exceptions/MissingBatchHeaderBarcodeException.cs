/*
 * Exception that carries the number of the page it concerns; all three constructors set
 * PageNumber, and the latter two also pass the message and inner exception to the base class.
 */
namespace PriraTor.Core.Documents.Exceptions;

public class MissingBatchHeaderBarcodeException : Exception
{
    public int PageNumber { get; }

    public MissingBatchHeaderBarcodeException(int page_number)
    {
        PageNumber = page_number;
    }

    public MissingBatchHeaderBarcodeException(int page_number, string message)
        : base(message)
    {
        PageNumber = page_number;
    }

    public MissingBatchHeaderBarcodeException(int page_number, string message, Exception inner)
        : base(message, inner)
    {
        PageNumber = page_number;
    }
}
