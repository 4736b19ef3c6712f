// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfEncryptionException : System.Exception
    {
        public PdfEncryptionException()
        {
        }

        public PdfEncryptionException(string message)
            : base(message)
        {
        }

        public PdfEncryptionException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
