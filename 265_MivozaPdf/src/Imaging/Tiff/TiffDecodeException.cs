// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Imaging.Tiff
{
    public class TiffDecodeException : System.Exception
    {
    }
}
