/*
 * Exception holding a page number next to the usual message and inner exception; each of the three
 * constructors sets PageNumber, so it is present whichever one is used.
 */
namespace PriraTor.Core.Documents.Exceptions;

public class MissingDocumentBarcodeException : Exception
{
    public int PageNumber { get; }

    public MissingDocumentBarcodeException(int page_number)
    {
        PageNumber = page_number;
    }

    public MissingDocumentBarcodeException(int page_number, string message)
        : base(message)
    {
        PageNumber = page_number;
    }

    public MissingDocumentBarcodeException(int page_number, string message, Exception inner)
        : base(message, inner)
    {
        PageNumber = page_number;
    }
}
