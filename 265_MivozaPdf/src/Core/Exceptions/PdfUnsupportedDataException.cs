// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfUnsupportedDataException : System.Exception
    {
        public PdfUnsupportedDataException()
        {
        }

        public PdfUnsupportedDataException(string message)
            : base(message)
        {
        }

        public PdfUnsupportedDataException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
