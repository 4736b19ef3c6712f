// Stand-in for Aspose.PDF (paid, not served for use here): the page devices that render a page to an
// image. Rendering is handed on to PDFtoImage (PDFium through SkiaSharp); the JPEG and PNG are encoded by SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Aspose.Pdf.Devices
{
    public abstract class PageDevice
    {
        public abstract void Process(Page page, Stream output);
    }

    public abstract class ImageDevice : PageDevice
    {
        protected ImageDevice(Resolution resolution)
        {
            Resolution = resolution ?? throw new ArgumentNullException(nameof(resolution));
        }

        public Resolution Resolution { get; }

        /// <summary>Renders the page at the device's resolution.</summary>
        protected SKBitmap Render(Page page)
        {
            var options = new PDFtoImage.RenderOptions(Dpi: Resolution.X, WithAnnotations: true);
            return PDFtoImage.Conversion.ToImage(page.Document.ToBytes(), (Index)(page.Number - 1), null, options);
        }
    }

    public sealed class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution) : base(resolution)
        {
        }

        /// <summary>The PNG carries the device's resolution in a pHYs chunk (pixels per metre).</summary>
        public override void Process(Page page, Stream output)
        {
            using var bitmap = Render(page);
            using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            var png = data.ToArray();
            const int afterHeader = 8 + 25;
            var chunk = new byte[21];
            WriteBigEndian(chunk, 0, 9);
            System.Text.Encoding.ASCII.GetBytes("pHYs").CopyTo(chunk, 4);
            WriteBigEndian(chunk, 8, (uint)Math.Round(Resolution.X / 0.0254));
            WriteBigEndian(chunk, 12, (uint)Math.Round(Resolution.Y / 0.0254));
            chunk[16] = 1;
            WriteBigEndian(chunk, 17, Crc32(chunk, 4, 13));
            output.Write(png, 0, afterHeader);
            output.Write(chunk, 0, chunk.Length);
            output.Write(png, afterHeader, png.Length - afterHeader);
        }

        private static void WriteBigEndian(byte[] data, int at, uint value)
        {
            data[at] = (byte)(value >> 24);
            data[at + 1] = (byte)(value >> 16);
            data[at + 2] = (byte)(value >> 8);
            data[at + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data, int start, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + length; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }

    public sealed class JpegDevice : ImageDevice
    {
        public JpegDevice(Resolution resolution, int quality) : base(resolution)
        {
            Quality = quality;
        }

        public int Quality { get; }

        public override void Process(Page page, Stream output)
        {
            using var bitmap = Render(page);
            using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, Quality);
            data.SaveTo(output);
        }
    }
}
