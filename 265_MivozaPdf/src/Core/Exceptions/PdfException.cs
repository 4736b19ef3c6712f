// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfException : System.Exception
    {
        public PdfException()
        {
        }

        public PdfException(string message)
            : base(message)
        {
        }

        public PdfException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
