// Missing from the shipped part: written for the build from its callers. A JPEG image kept as it
// is (DCTDecode): the size, the components and the bit depth come from the frame header.
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Keeps the JPEG bytes undecoded and fills the image dictionary from the frame header, so the
    /// data is written with DCTDecode.
    /// </summary>
    public class PdfJpegImage : PdfImage
    {
        public PdfJpegImage(string fileName)
        {
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                Initialize(fs);
        }

        public PdfJpegImage(Stream stream)
        {
            Initialize(stream);
        }

        private void Initialize(Stream stream)
        {
            // The whole input is buffered first, because the header scan needs a byte array and
            // the same buffer later becomes the image stream.
            var data = new PdfBlockStream(stream);
            byte[] bytes = data.ToArray();
            if (!ReadFrameHeader(bytes, out int width, out int height, out int components, out int bits))
                throw new ArgumentException("The stream does not hold a JPEG image.");
            var image = ImageStream;
            image[PdfNames.Width] = new PdfCosNumber(width);
            image[PdfNames.Height] = new PdfCosNumber(height);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(bits);
            // One component maps to DeviceGray, four to DeviceCMYK, and any other count to
            // DeviceRGB.
            image[PdfNames.ColorSpace] = components == 1 ? PdfNames.DeviceGray : components == 4 ? PdfNames.DeviceCMYK : PdfNames.DeviceRGB;
            if (components == 4)
                image[PdfNames.Decode] = new PdfCosArray(new double[] { 1, 0, 1, 0, 1, 0, 1, 0 });
            image[PdfNames.Filter] = PdfNames.DCTDecode;
            // Rewinds the buffer so the stored stream begins at its first byte.
            data.Position = 0;
            image.InternalStream = data;
        }

        /// <summary>Adds a filter in front of the JPEG data (the data is then encoded again with it).</summary>
        public override void ApplyFilter(PdfFilterType pdfFilter)
        {
            var image = ImageStream;
            PdfStream data = image.InternalStream;
            // Rewinds so the encoder reads the JPEG data from its start.
            data.Position = 0;
            var encoded = new PdfCosStream();
            encoded.SetStreamContent(data, pdfFilter);
            image.InternalStream = encoded.InternalStream;
            var filters = new PdfCosArray();
            filters.Add(encoded[PdfNames.Filter]);
            filters.Add(PdfNames.DCTDecode);
            // The new filter is listed first and DCTDecode second, the order in which a reader
            // removes them.
            image[PdfNames.Filter] = filters;
        }

        /// <summary>Reads the SOFn marker.</summary>
        internal static bool ReadFrameHeader(byte[] b, out int width, out int height, out int components, out int bits)
        {
            width = height = components = bits = 0;
            // Data must begin with the SOI marker FF D8, and a shorter array is rejected.
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 4 < b.Length)
            {
                // Bytes that are not FF are skipped one at a time until a marker is found.
                if (b[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                int marker = b[i + 1];
                // SOI, TEM and RST0 to RST7 carry no length and are stepped over; FF followed by
                // FF is fill, so only one byte is skipped.
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF)
                {
                    i += marker == 0xFF ? 1 : 2;
                    continue;
                }
                // The segment length is big-endian and counts its own two bytes, so the next
                // marker starts at i + 2 + length.
                int length = (b[i + 2] << 8) | b[i + 3];
                // C0 to CF are start-of-frame markers except C4, C8 and CC, which are not frames.
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof && i + 9 < b.Length)
                {
                    // After the length come precision, height, width and component count, with
                    // height and width each two big-endian bytes.
                    bits = b[i + 4];
                    height = (b[i + 5] << 8) | b[i + 6];
                    width = (b[i + 7] << 8) | b[i + 8];
                    components = b[i + 9];
                    // A frame with zero width or height counts as not found.
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}
