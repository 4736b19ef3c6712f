// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfInvalidFlowLayoutException : System.Exception
    {
        public PdfInvalidFlowLayoutException()
        {
        }

        public PdfInvalidFlowLayoutException(string message)
            : base(message)
        {
        }

        public PdfInvalidFlowLayoutException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
