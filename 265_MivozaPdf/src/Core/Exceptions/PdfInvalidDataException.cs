// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfInvalidDataException : System.Exception
    {
        public PdfInvalidDataException()
        {
        }

        public PdfInvalidDataException(string message)
            : base(message)
        {
        }

        public PdfInvalidDataException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
