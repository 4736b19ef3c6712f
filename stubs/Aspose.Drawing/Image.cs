// Stand-in for Aspose.Drawing (paid, not served for use here), with only the members the barcode
// reader's callers use (056's barcode pre-processing stage): a PNG image read into memory as RGB
// pixels (handed on to BigGustave), with the resolution its pHYs chunk gives (96 dpi without one,
// as for System.Drawing).
using System;
using System.IO;

namespace Aspose.Drawing
{
    public readonly struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }

    public readonly struct Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }
        public int Y { get; }
    }

    public abstract class Image : IDisposable
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public float HorizontalResolution { get; protected set; } = 96;
        public float VerticalResolution { get; protected set; } = 96;

        public static Image FromStream(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return new Bitmap(copy.ToArray());
        }

        public void Dispose()
        {
        }
    }

    public sealed class Bitmap : Image
    {
        internal Bitmap(byte[] png)
        {
            var image = BigGustave.Png.Open(png);
            Width = image.Width;
            Height = image.Height;
            Rgb = new byte[Width * Height * 3];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                {
                    var p = image.GetPixel(x, y);
                    var i = (y * Width + x) * 3;
                    Rgb[i] = p.R;
                    Rgb[i + 1] = p.G;
                    Rgb[i + 2] = p.B;
                }
            ReadResolution(png);
        }

        /// <summary>The pixels, three bytes (red, green, blue) each, row by row.</summary>
        public byte[] Rgb { get; }

        /// <summary>Reads the pHYs chunk (pixels per metre) when there is one.</summary>
        private void ReadResolution(byte[] png)
        {
            int at = 8;
            while (at + 8 <= png.Length)
            {
                int length = (png[at] << 24) | (png[at + 1] << 16) | (png[at + 2] << 8) | png[at + 3];
                string type = System.Text.Encoding.ASCII.GetString(png, at + 4, 4);
                if (type == "pHYs" && length == 9 && png[at + 16] == 1)
                {
                    HorizontalResolution = (float)Math.Round(BigEndian(png, at + 8) * 0.0254);
                    VerticalResolution = (float)Math.Round(BigEndian(png, at + 12) * 0.0254);
                    return;
                }
                if (type == "IDAT" || type == "IEND")
                    return;
                at += 12 + length;
            }
        }

        private static uint BigEndian(byte[] data, int at) =>
            (uint)((data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3]);
    }
}
