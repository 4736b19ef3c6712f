// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfInvalidPasswordException : System.Exception
    {
        public PdfInvalidPasswordException()
        {
        }

        public PdfInvalidPasswordException(string message)
            : base(message)
        {
        }

        public PdfInvalidPasswordException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
