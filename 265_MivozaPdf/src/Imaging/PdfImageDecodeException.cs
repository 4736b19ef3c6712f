// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Imaging
{
    public class PdfImageDecodeException : System.Exception
    {
        public PdfImageDecodeException()
        {
        }

        public PdfImageDecodeException(string message)
            : base(message)
        {
        }

        public PdfImageDecodeException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
