// Stand-in for Aspose.Imaging (paid, licence file required, not served for use here), with only
// the members that the project's PDF layer calls. The licence check stays in force: SetLicense
// accepts no licence, as the real library does when it can't load a valid one. Past it, images
// are held as 32-bit ARGB pixels in memory; TIFF reading is handed on to LibTiff.NET.
using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;

namespace Aspose.Imaging
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Imaging: the licence '{licenseName}' is not valid here.");
        }
    }

    public struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        private Color(int argb)
        {
            _argb = argb;
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static Color FromArgb(int argb) => new Color(argb);

        public static Color FromArgb(int r, int g, int b) => FromArgb(255, r, g, b);

        public static Color FromArgb(int a, int r, int g, int b) => new Color((a << 24) | (r << 16) | (g << 8) | b);

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color c && Equals(c);

        public override int GetHashCode() => _argb;

        public static bool operator ==(Color a, Color b) => a.Equals(b);

        public static bool operator !=(Color a, Color b) => !a.Equals(b);
    }

    public struct Rectangle
    {
        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public enum ResizeType
    {
        NearestNeighbourResample
    }

    public abstract class Source
    {
    }

    public class ImageOptionsBase
    {
        public Source Source { get; set; }
    }

    public abstract class Image : IDisposable
    {
        /// <summary>Reads a TIFF image (all that the project's code loads here).</summary>
        public static Image Load(Stream stream)
        {
            return FileFormats.Tiff.TiffImage.Read(stream);
        }

        public static Image Create(ImageOptionsBase options, int width, int height)
        {
            return new RasterImage(width, height, new int[width * height], options);
        }

        public virtual void Dispose()
        {
        }
    }

    public class RasterImage : Image
    {
        private int[] _pixels;
        private readonly ImageOptionsBase _options;

        internal RasterImage(int width, int height, int[] argb, ImageOptionsBase options)
        {
            Width = width;
            Height = height;
            _pixels = argb;
            _options = options ?? new ImageOptionsBase();
            BitsPerPixel = 32;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int BitsPerPixel { get; internal set; }

        public ImageOptionsBase GetOriginalOptions() => _options;

        public Color[] LoadPixels(Rectangle r)
        {
            var result = new Color[r.Width * r.Height];
            for (int y = 0; y < r.Height; y++)
                for (int x = 0; x < r.Width; x++)
                    result[y * r.Width + x] = Color.FromArgb(_pixels[(r.Y + y) * Width + r.X + x]);
            return result;
        }

        public void SavePixels(Rectangle r, Color[] pixels)
        {
            for (int y = 0; y < r.Height; y++)
                for (int x = 0; x < r.Width; x++)
                    _pixels[(r.Y + y) * Width + r.X + x] = pixels[y * r.Width + x].ToArgb();
        }

        public void Crop(Rectangle r)
        {
            var cropped = LoadPixels(r).Select(c => c.ToArgb()).ToArray();
            _pixels = cropped;
            Width = r.Width;
            Height = r.Height;
        }

        public void Resize(int width, int height, ResizeType type)
        {
            var resized = new int[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    resized[y * width + x] = _pixels[(y * Height / height) * Width + x * Width / width];
            _pixels = resized;
            Width = width;
            Height = height;
        }

        /// <summary>Otsu's threshold over the grey levels; pixels become black or white.</summary>
        public void BinarizeOtsu()
        {
            var grey = _pixels.Select(Grey).ToArray();
            var histogram = new long[256];
            foreach (int g in grey) histogram[g]++;
            long total = grey.Length, sum = 0;
            for (int i = 0; i < 256; i++) sum += i * histogram[i];
            long sumB = 0, wB = 0;
            double best = -1;
            int threshold = 0;
            for (int t = 0; t < 256; t++)
            {
                wB += histogram[t];
                if (wB == 0) continue;
                long wF = total - wB;
                if (wF == 0) break;
                sumB += t * histogram[t];
                double mB = (double)sumB / wB, mF = (double)(sum - sumB) / wF;
                double between = (double)wB * wF * (mB - mF) * (mB - mF);
                if (between > best)
                {
                    best = between;
                    threshold = t;
                }
            }
            for (int i = 0; i < _pixels.Length; i++)
                _pixels[i] = grey[i] > threshold ? Color.FromArgb(255, 255, 255).ToArgb() : Color.FromArgb(0, 0, 0).ToArgb();
            BitsPerPixel = 1;
        }

        public void Filter(Rectangle r, ImageFilters.FilterOptions.FilterOptionsBase options)
        {
            if (!(options is ImageFilters.FilterOptions.MedianFilterOptions median))
                throw new NotSupportedException(options?.GetType().Name);
            int k = median.Size;
            var source = (int[])_pixels.Clone();
            for (int y = r.Y; y < r.Y + r.Height; y++)
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    var window = (from dy in Enumerable.Range(-k, 2 * k + 1)
                                  from dx in Enumerable.Range(-k, 2 * k + 1)
                                  let yy = Math.Clamp(y + dy, 0, Height - 1)
                                  let xx = Math.Clamp(x + dx, 0, Width - 1)
                                  select source[yy * Width + xx]).OrderBy(Grey).ToArray();
                    _pixels[y * Width + x] = window[window.Length / 2];
                }
        }

        private static int Grey(int argb)
        {
            var c = Color.FromArgb(argb);
            return (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
        }
    }
}

namespace Aspose.Imaging.Sources
{
    public class StreamSource : Source
    {
        public StreamSource(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}

namespace Aspose.Imaging.ImageFilters.FilterOptions
{
    public abstract class FilterOptionsBase
    {
    }

    public class MedianFilterOptions : FilterOptionsBase
    {
        public MedianFilterOptions(int size)
        {
            Size = size;
        }

        public int Size { get; }
    }
}

namespace Aspose.Imaging.FileFormats.Tiff
{
    public class TiffFrame : RasterImage
    {
        internal TiffFrame(int width, int height, int[] argb) : base(width, height, argb, new ImageOptionsBase())
        {
        }

        public ImageOptionsBase FrameOptions => GetOriginalOptions();
    }

    public class TiffImage : RasterImage
    {
        private TiffImage(TiffFrame first) : base(first.Width, first.Height, first.LoadPixels(new Rectangle(0, 0, first.Width, first.Height)).Select(c => c.ToArgb()).ToArray(), first.FrameOptions)
        {
            ActiveFrame = first;
        }

        public TiffFrame ActiveFrame { get; }

        internal static TiffImage Read(Stream stream)
        {
            using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("image", "r", stream, new TiffStream()))
            {
                if (tiff == null)
                    throw new InvalidDataException("Not a TIFF image.");
                int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                var raster = new int[width * height];
                if (!tiff.ReadRGBAImageOriented(width, height, raster, Orientation.TOPLEFT))
                    throw new InvalidDataException("The TIFF image could not be read.");
                // LibTiff gives ABGR; the pixels here are ARGB.
                var argb = raster.Select(p => Color.FromArgb(BitMiracle.LibTiff.Classic.Tiff.GetA(p), BitMiracle.LibTiff.Classic.Tiff.GetR(p), BitMiracle.LibTiff.Classic.Tiff.GetG(p), BitMiracle.LibTiff.Classic.Tiff.GetB(p)).ToArgb()).ToArray();
                var frame = new TiffFrame(width, height, argb);
                var bps = tiff.GetField(TiffTag.BITSPERSAMPLE);
                var spp = tiff.GetField(TiffTag.SAMPLESPERPIXEL);
                frame.BitsPerPixel = (bps == null ? 1 : bps[0].ToInt()) * (spp == null ? 1 : spp[0].ToInt());
                var image = new TiffImage(frame);
                image.BitsPerPixel = frame.BitsPerPixel;
                return image;
            }
        }
    }
}
