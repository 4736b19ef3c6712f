/*
 * Reads palette indices packed 1, 2 or 4 bits per pixel for ResourceManager's nearest-neighbour
 * lookup. Each row starts on a new byte, and the leftmost pixel sits in the highest bits.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class PathScope : ResourceManager
    {
        private int pixelMask;
        private int pixelsPerByte;

        private int rowStride;
        private int bitsPerComponent;

        internal PathScope(PdfVisualImage image, AddinOptions scanner, byte[] palette, byte alpha)
            : base(image, scanner, palette, alpha)
        {
            this.messageAvailable = 1;

            this.bitsPerComponent = image.BitsPerComponent;
            this.pixelsPerByte = 8 / this.bitsPerComponent;

            switch (this.bitsPerComponent)
            {
                case 1:
                    this.pixelMask = 1;
                    // Rows round up to whole bytes: a width of 10 at 1 bit per pixel needs (10 +
                    // 7) / 8 = 2 bytes.
                    this.rowStride = (image.Width + 7) / 8;
                    break;
                case 2:
                    this.pixelMask = 3;
                    this.rowStride = (image.Width + 3) / 4;
                    break;
                case 4:
                    this.pixelMask = 15;
                    this.rowStride = (image.Width + 1) / 2;
                    break;
                default:
                    this.pixelMask = 255;
                    break;
            }
        }

        internal override int SearchIcon(int x, int y)
        {
            PdfImageStream pdfImageStream = (PdfImageStream)this.image.ImageStream;
            byte[] data = pdfImageStream.Strips[0];
            int byteIndex = y * this.rowStride + x / this.pixelsPerByte;
            int pixelInByte = x % this.pixelsPerByte;
            // At 2 bits per pixel, x = 5 lies in byte 1 of the row at position 1, so shift is (4 -
            // 1 - 1) * 2 = 4 and mask 3 keeps bits 4 and 5.
            int shift = (this.pixelsPerByte - 1 - pixelInByte) * this.bitsPerComponent;
            return data[byteIndex] >> shift & this.pixelMask;
        }
    }
}
