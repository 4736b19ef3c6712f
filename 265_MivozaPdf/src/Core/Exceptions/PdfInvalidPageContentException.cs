// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfInvalidPageContentException : System.Exception
    {
        public PdfInvalidPageContentException()
        {
        }

        public PdfInvalidPageContentException(string message)
            : base(message)
        {
        }

        public PdfInvalidPageContentException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
