// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Imaging.Tiff
{
    public class TiffDecodeException : System.Exception
    {
        public TiffDecodeException()
        {
        }

        public TiffDecodeException(string message)
            : base(message)
        {
        }

        public TiffDecodeException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
