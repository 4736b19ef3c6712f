// Missing from the shipped part: written for the build from its callers. A JPEG 2000 image kept as
// it is (JPXDecode): the size comes from the JP2 image header box or the codestream's SIZ marker;
// the color space and bit depth stay in the JPEG 2000 data, where a PDF reader takes them from.
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfJpeg2000Image : PdfImage
    {
        public PdfJpeg2000Image(string fileName)
        {
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                Initialize(fs);
        }

        public PdfJpeg2000Image(Stream stream)
        {
            Initialize(stream);
        }

        private void Initialize(Stream stream)
        {
            var data = new PdfBlockStream(stream);
            byte[] bytes = data.ToArray();
            if (!ReadImageSize(bytes, out int width, out int height))
                throw new ArgumentException("The stream does not hold a JPEG 2000 image.");
            var image = ImageStream;
            image[PdfNames.Width] = new PdfCosNumber(width);
            image[PdfNames.Height] = new PdfCosNumber(height);
            image[PdfNames.Filter] = PdfNames.JPXDecode;
            data.Position = 0;
            image.InternalStream = data;
        }

        /// <summary>
        /// Reads the size from a JP2 file (its 'ihdr' box, inside 'jp2h') or from a bare codestream
        /// (the SIZ marker that follows SOC).
        /// </summary>
        internal static bool ReadImageSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0x4F && b[2] == 0xFF && b[3] == 0x51)
            {
                // SIZ: Lsiz, Rsiz, Xsiz, Ysiz, XOsiz, YOsiz; the image area is the size less its offset.
                if (b.Length < 4 + 2 + 2 + 16)
                    return false;
                long xsiz = ReadUInt32(b, 8), ysiz = ReadUInt32(b, 12), xosiz = ReadUInt32(b, 16), yosiz = ReadUInt32(b, 20);
                width = (int)(xsiz - xosiz);
                height = (int)(ysiz - yosiz);
                return width > 0 && height > 0;
            }
            return FindImageHeader(b, 0, b.Length, ref width, ref height);
        }

        private static bool FindImageHeader(byte[] b, int start, int end, ref int width, ref int height)
        {
            int i = start;
            while (i + 8 <= end)
            {
                long length = ReadUInt32(b, i);
                string type = System.Text.Encoding.ASCII.GetString(b, i + 4, 4);
                int header = 8;
                if (length == 1)
                {
                    if (i + 16 > end)
                        return false;
                    length = ((long)ReadUInt32(b, i + 8) << 32) | ReadUInt32(b, i + 12);
                    header = 16;
                }
                else if (length == 0)
                {
                    length = end - i;
                }
                if (length < header || i + length > end)
                    return false;
                int content = i + header;
                if (type == "jp2h")
                    return FindImageHeader(b, content, (int)(i + length), ref width, ref height);
                if (type == "ihdr" && content + 8 <= end)
                {
                    height = (int)ReadUInt32(b, content);
                    width = (int)ReadUInt32(b, content + 4);
                    return width > 0 && height > 0;
                }
                if (type == "jp2c")
                    return ReadImageSize(Slice(b, content, (int)(i + length)), out width, out height);
                i += (int)length;
            }
            return false;
        }

        private static byte[] Slice(byte[] b, int start, int end)
        {
            var part = new byte[end - start];
            Array.Copy(b, start, part, 0, part.Length);
            return part;
        }

        private static uint ReadUInt32(byte[] b, int i) => (uint)((b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]);
    }
}
