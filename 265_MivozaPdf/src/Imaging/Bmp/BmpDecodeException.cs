/*
 * Signals a bitmap that can't be decoded, carrying only a message.
 */
namespace Mivoza.Pdf.Imaging.Bmp
{
    public class BmpDecodeException : PdfImageDecodeException
    {
        public BmpDecodeException(string message)
            : base(message) { }
    }
}
