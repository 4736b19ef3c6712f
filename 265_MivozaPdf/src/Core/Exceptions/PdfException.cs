// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Exceptions
{
    public class PdfException : System.Exception
    {
    }
}
