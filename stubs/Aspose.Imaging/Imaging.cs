// Stand-in for Aspose.Imaging (paid, licence file required, not served for use here), with only
// the members that the project's PDF layer calls. The licence check stays in force: SetLicense
// accepts no licence, as the real library does when it can't load a valid one. Past it, images
// are held as 32-bit ARGB pixels in memory; TIFF reading and writing are handed on to LibTiff.NET,
// JPEG writing to LibJpeg.NET, PNG reading and writing to BigGustave; ICO files are written with PNG pages.
using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;

namespace Aspose.Imaging
{
    public class License
    {
        /// <summary>
        /// Both overloads throw for any input in this stub, whereas Aspose.Imaging accepts a valid
        /// licence given by file name or by stream.
        /// </summary>
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Imaging: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Imaging: the licence given as a stream is not valid here.");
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

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public enum DataRecoveryMode
    {
        Disabled,
        ConsistentRecover,
        MaximalRecover
    }

    /// <summary>How an image is read; the stand-in reads whole, valid files only, whatever the mode.</summary>
    public class LoadOptions
    {
        public DataRecoveryMode DataRecoveryMode { get; set; }
    }

    public enum ResizeType
    {
        NearestNeighbourResample
    }

    public abstract class Source
    {
    }

    public class ImageOptionsBase : IDisposable
    {
        public Source Source { get; set; }

        public virtual void Dispose()
        {
        }
    }

    public class ResolutionSetting
    {
        public ResolutionSetting(double horizontalResolution, double verticalResolution)
        {
            HorizontalResolution = horizontalResolution;
            VerticalResolution = verticalResolution;
        }

        public double HorizontalResolution { get; }
        public double VerticalResolution { get; }
    }

    public enum ResolutionUnit
    {
        None,
        Inch,
        Cm
    }

    public abstract class Image : IDisposable
    {
        /// <summary>Reads a PNG image (handed on to BigGustave) or else a TIFF image.</summary>
        public static Image Load(Stream stream)
        {
            // Only PNG and TIFF are recognised here. Any other data, such as the BMP or JPEG files
            // that Aspose.Imaging loads, is handed to the TIFF reader and is not read as its own
            // format.
            if (FileFormats.Png.PngCodec.IsPng(stream))
                return FileFormats.Png.PngCodec.Read(stream);
            return FileFormats.Tiff.TiffImage.Read(stream);
        }

        /// <summary>
        /// The load options are ignored, so DataRecoveryMode has no effect in this stub.
        /// Aspose.Imaging uses that mode to recover data from damaged files.
        /// </summary>
        public static Image Load(Stream stream, LoadOptions options) => Load(stream);

        public abstract void Resize(int width, int height, ResizeType type);

        public abstract void Save(Stream stream);

        public abstract void Save(Stream stream, ImageOptionsBase options);

        public static Image Create(ImageOptionsBase options, int width, int height)
        {
            // The options' Source is not read. The new image lives only in memory, with every
            // pixel 0 (transparent black), and saving it needs an explicit stream. Aspose.Imaging
            // instead binds the created image to that source.
            return new RasterImage(width, height, new int[width * height], options);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>A raster image whose pixels are held in memory (as every image of the stand-in is).</summary>
    public class RasterCachedImage : RasterImage
    {
        internal RasterCachedImage(int width, int height, int[] argb, ImageOptionsBase options) : base(width, height, argb, options)
        {
        }

        /// <summary>
        /// This does nothing, because every image in this stub already holds its pixels in memory.
        /// </summary>
        public void CacheData()
        {
        }

        /// <summary>Pixels whose grey level is above the threshold become white, the others black.</summary>
        public void BinarizeFixed(byte threshold)
        {
            var pixels = LoadPixels(Bounds);
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Grey(pixels[i].ToArgb()) > threshold ? Color.FromArgb(255, 255, 255) : Color.FromArgb(0, 0, 0);
            SavePixels(Bounds, pixels);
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

        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);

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

        public override void Resize(int width, int height, ResizeType type)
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
            // Only median filtering is done here. The other filter options that Aspose.Imaging
            // supports, such as Gaussian blur, throw NotSupportedException.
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

        /// <summary>Turns every pixel into its grey level.</summary>
        public void Grayscale()
        {
            for (int i = 0; i < _pixels.Length; i++)
            {
                int g = Grey(_pixels[i]);
                _pixels[i] = Color.FromArgb(255, g, g, g).ToArgb();
            }
        }

        /// <summary>Writes the image with the options it was loaded with.</summary>
        public override void Save(Stream stream) => Save(stream, GetOriginalOptions());

        /// <summary>
        /// Writes a PNG (PngOptions), a TIFF (TiffOptions: CCITT G4 for one bit per pixel, else 8-bit grey or RGB with the
        /// compression asked for) or a JPEG (JpegOptions). The stream is left open.
        /// </summary>
        public override void Save(Stream stream, ImageOptionsBase options)
        {
            // Only PNG, TIFF and JPEG are written. Option types for the other formats that
            // Aspose.Imaging can save, such as BMP or GIF, throw NotSupportedException here.
            switch (options)
            {
                case ImageOptions.PngOptions png:
                    FileFormats.Png.PngCodec.Write(this, png, stream);
                    break;
                case ImageOptions.TiffOptions tiff:
                    FileFormats.Tiff.TiffWriter.Write(this, tiff, stream);
                    break;
                case ImageOptions.JpegOptions jpeg:
                    WriteJpeg(stream, jpeg);
                    break;
                default:
                    throw new NotSupportedException(options?.GetType().Name);
            }
        }

        private void WriteJpeg(Stream stream, ImageOptions.JpegOptions options)
        {
            bool grey = options.ColorType == FileFormats.Jpeg.JpegCompressionColorMode.Grayscale;
            byte components = (byte)(grey ? 1 : 3);
            var rows = new BitMiracle.LibJpeg.SampleRow[Height];
            for (int y = 0; y < Height; y++)
            {
                var row = new byte[Width * components];
                for (int x = 0; x < Width; x++)
                {
                    var c = Color.FromArgb(_pixels[y * Width + x]);
                    if (grey)
                        row[x] = (byte)Grey(c.ToArgb());
                    else
                    {
                        row[x * 3] = c.R;
                        row[x * 3 + 1] = c.G;
                        row[x * 3 + 2] = c.B;
                    }
                }
                rows[y] = new BitMiracle.LibJpeg.SampleRow(row, Width, 8, components);
            }
            using var jpeg = new BitMiracle.LibJpeg.JpegImage(rows, grey ? BitMiracle.LibJpeg.Colorspace.Grayscale : BitMiracle.LibJpeg.Colorspace.RGB);
            // Only ColorType and Quality reach the encoder. ResolutionSettings, ResolutionUnit and
            // CompressionType are not written into the JPEG, whereas Aspose.Imaging stores the
            // resolution given in the options.
            jpeg.WriteJpeg(stream, new BitMiracle.LibJpeg.CompressionParameters { Quality = options.Quality });
        }

        internal int[] Pixels => _pixels;

        internal static int Grey(int argb)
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
    using Aspose.Imaging.FileFormats.Tiff.Enums;
    using Aspose.Imaging.ImageOptions;

    public class TiffRational
    {
        public TiffRational(double value)
        {
            ValueD = value;
        }

        public double ValueD { get; }
    }

    public class TiffFrame : RasterImage
    {
        internal TiffFrame(int width, int height, int[] argb, TiffOptions options) : base(width, height, argb, options)
        {
        }

        public TiffOptions FrameOptions => (TiffOptions)GetOriginalOptions();

        public double HorizontalResolution => FrameOptions.Xresolution?.ValueD ?? 96;

        public double VerticalResolution => FrameOptions.Yresolution?.ValueD ?? 96;
    }

    public class TiffImage : RasterImage
    {
        private TiffImage(TiffFrame[] frames) : base(frames[0].Width, frames[0].Height, frames[0].LoadPixels(new Rectangle(0, 0, frames[0].Width, frames[0].Height)).Select(c => c.ToArgb()).ToArray(), frames[0].FrameOptions)
        {
            Frames = frames;
            ActiveFrame = frames[0];
        }

        public TiffFrame ActiveFrame { get; }

        public TiffFrame[] Frames { get; }

        internal static TiffImage Read(Stream stream)
        {
            using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("image", "r", stream, new TiffWriter.OpenTiffStream()))
            {
                if (tiff == null)
                    throw new InvalidDataException("Not a TIFF image.");
                var frames = new TiffFrame[tiff.NumberOfDirectories()];
                for (short i = 0; i < frames.Length; i++)
                {
                    tiff.SetDirectory(i);
                    frames[i] = ReadFrame(tiff);
                }
                var image = new TiffImage(frames);
                image.BitsPerPixel = frames[0].BitsPerPixel;
                return image;
            }
        }

        private static TiffFrame ReadFrame(BitMiracle.LibTiff.Classic.Tiff tiff)
        {
            int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
            int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            var raster = new int[width * height];
            if (!tiff.ReadRGBAImageOriented(width, height, raster, Orientation.TOPLEFT))
                throw new InvalidDataException("The TIFF image could not be read.");
            // LibTiff gives ABGR; the pixels here are ARGB.
            var argb = raster.Select(p => Color.FromArgb(BitMiracle.LibTiff.Classic.Tiff.GetA(p), BitMiracle.LibTiff.Classic.Tiff.GetR(p), BitMiracle.LibTiff.Classic.Tiff.GetG(p), BitMiracle.LibTiff.Classic.Tiff.GetB(p)).ToArgb()).ToArray();
            var bps = tiff.GetField(TiffTag.BITSPERSAMPLE);
            var spp = tiff.GetField(TiffTag.SAMPLESPERPIXEL);
            var compression = tiff.GetField(TiffTag.COMPRESSION);
            var xres = tiff.GetField(TiffTag.XRESOLUTION);
            var yres = tiff.GetField(TiffTag.YRESOLUTION);
            var options = new TiffOptions
            {
                BitsPerSample = (ushort)(bps == null ? 1 : bps[0].ToInt()),
                SamplesPerPixel = (ushort)(spp == null ? 1 : spp[0].ToInt()),
                Compression = TiffWriter.FromLibTiff(compression == null ? Compression.NONE : (Compression)compression[0].ToInt()),
                Xresolution = xres == null ? null : new TiffRational(xres[0].ToDouble()),
                Yresolution = yres == null ? null : new TiffRational(yres[0].ToDouble())
            };
            var frame = new TiffFrame(width, height, argb, options);
            frame.BitsPerPixel = options.BitsPerSample * options.SamplesPerPixel;
            return frame;
        }
    }

    internal static class TiffWriter
    {
        /// <summary>LibTiff closes its client stream; the caller of Load or Save keeps using it.</summary>
        internal class OpenTiffStream : TiffStream
        {
            public override void Close(object clientData)
            {
            }
        }

        internal static TiffCompressions FromLibTiff(Compression compression) => compression switch
        {
            Compression.CCITTFAX4 => TiffCompressions.CcittFax4,
            Compression.LZW => TiffCompressions.Lzw,
            Compression.JPEG or Compression.OJPEG => TiffCompressions.Jpeg,
            Compression.JP2000 => TiffCompressions.Jp2000,
            Compression.NONE => TiffCompressions.None,
            _ => TiffCompressions.Other
        };

        private static Compression ToLibTiff(TiffCompressions compression) => compression switch
        {
            TiffCompressions.CcittFax4 => Compression.CCITTFAX4,
            TiffCompressions.Lzw => Compression.LZW,
            TiffCompressions.Jpeg => Compression.JPEG,
            TiffCompressions.None => Compression.NONE,
            _ => throw new NotSupportedException("TIFF compression " + compression)
        };

        /// <summary>
        /// Only one page is written. For a multi-frame TiffImage, Pixels holds a copy of the first
        /// frame, so the other frames are dropped. Aspose.Imaging saves every frame of a TiffImage.
        /// </summary>
        internal static void Write(RasterImage image, TiffOptions options, Stream stream)
        {
            var compression = ToLibTiff(options.Compression);
            bool bilevel = compression == Compression.CCITTFAX4 || image.BitsPerPixel == 1;
            if (bilevel) compression = compression == Compression.JPEG ? Compression.CCITTFAX4 : compression;
            bool grey = !bilevel && options.SamplesPerPixel == 1;
            int samples = bilevel || grey ? 1 : 3;
            int width = image.Width, height = image.Height;
            var pixels = image.Pixels;
            using var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("image", "w", stream, new OpenTiffStream());
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, bilevel ? 1 : 8);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, samples);
            tiff.SetField(TiffTag.PHOTOMETRIC, bilevel ? Photometric.MINISWHITE : grey ? Photometric.MINISBLACK : Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.COMPRESSION, compression);
            tiff.SetField(TiffTag.ROWSPERSTRIP, options.RowsPerStrip == 0 ? height : (int)options.RowsPerStrip);
            tiff.SetField(TiffTag.XRESOLUTION, options.Xresolution?.ValueD ?? 96);
            tiff.SetField(TiffTag.YRESOLUTION, options.Yresolution?.ValueD ?? 96);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            int stride = bilevel ? (width + 7) / 8 : width * samples;
            for (int y = 0; y < height; y++)
            {
                var row = new byte[stride];
                for (int x = 0; x < width; x++)
                {
                    var c = Color.FromArgb(pixels[y * width + x]);
                    if (bilevel)
                    {
                        // Min-is-white: a set bit is a black pixel.
                        if (RasterImage.Grey(c.ToArgb()) < 128)
                            row[x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                    else if (grey)
                        row[x] = (byte)RasterImage.Grey(c.ToArgb());
                    else
                    {
                        row[x * 3] = c.R;
                        row[x * 3 + 1] = c.G;
                        row[x * 3 + 2] = c.B;
                    }
                }
                if (!tiff.WriteScanline(row, y))
                    throw new IOException("The TIFF image could not be written.");
            }
            tiff.WriteDirectory();
        }
    }
}

namespace Aspose.Imaging.FileFormats.Tiff.Enums
{
    public enum TiffCompressions
    {
        None,
        CcittFax4,
        Lzw,
        Jpeg,
        Jp2000,
        Other
    }
}

namespace Aspose.Imaging.FileFormats.Jpeg
{
    public enum JpegCompressionColorMode
    {
        Grayscale,
        YCbCr
    }

    public enum JpegCompressionMode
    {
        Baseline
    }
}

namespace Aspose.Imaging.ImageOptions
{
    using Aspose.Imaging.FileFormats.Jpeg;
    using Aspose.Imaging.FileFormats.Tiff;
    using Aspose.Imaging.FileFormats.Tiff.Enums;

    public class TiffOptions : ImageOptionsBase
    {
        public TiffCompressions Compression { get; set; }
        public uint RowsPerStrip { get; set; }
        public ushort SamplesPerPixel { get; set; } = 1;
        public ushort BitsPerSample { get; set; } = 1;
        public TiffRational Xresolution { get; set; }
        public TiffRational Yresolution { get; set; }

        public TiffOptions Clone() => (TiffOptions)MemberwiseClone();
    }

    public class PngOptions : ImageOptionsBase
    {
        public FileFormats.Png.PngColorType ColorType { get; set; } = FileFormats.Png.PngColorType.TruecolorWithAlpha;
    }

    /// <summary>Options of an ICO file; its pages are written as PNG images.</summary>
    public class IcoOptions : ImageOptionsBase
    {
    }

    public class JpegOptions : ImageOptionsBase
    {
        public JpegCompressionColorMode ColorType { get; set; }
        public JpegCompressionMode CompressionType { get; set; }
        public int Quality { get; set; } = 75;
        public ResolutionSetting ResolutionSettings { get; set; }
        public ResolutionUnit ResolutionUnit { get; set; }
    }
}

namespace Aspose.Imaging.FileFormats.Png
{
    public enum PngColorType
    {
        Grayscale,
        Truecolor,
        TruecolorWithAlpha
    }

    /// <summary>PNG reading and writing, handed on to BigGustave.</summary>
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        public static bool IsPng(Stream stream)
        {
            if (!stream.CanSeek)
                return false;
            var start = stream.Position;
            var head = new byte[Signature.Length];
            int read = 0, n;
            while (read < head.Length && (n = stream.Read(head, read, head.Length - read)) > 0)
                read += n;
            stream.Position = start;
            return read == head.Length && head.SequenceEqual(Signature);
        }

        public static RasterImage Read(Stream stream)
        {
            var png = BigGustave.Png.Open(stream);
            var argb = new int[png.Width * png.Height];
            for (int y = 0; y < png.Height; y++)
                for (int x = 0; x < png.Width; x++)
                {
                    var p = png.GetPixel(x, y);
                    argb[y * png.Width + x] = Color.FromArgb(p.A, p.R, p.G, p.B).ToArgb();
                }
            return new RasterCachedImage(png.Width, png.Height, argb, new ImageOptions.PngOptions());
        }

        public static void Write(RasterImage image, ImageOptions.PngOptions options, Stream stream)
        {
            bool alpha = options.ColorType == PngColorType.TruecolorWithAlpha;
            var builder = BigGustave.PngBuilder.Create(image.Width, image.Height, alpha);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    var c = Color.FromArgb(image.Pixels[y * image.Width + x]);
                    if (options.ColorType == PngColorType.Grayscale)
                    {
                        var g = (byte)RasterImage.Grey(c.ToArgb());
                        builder.SetPixel(new BigGustave.Pixel(g, g, g, 255, false), x, y);
                    }
                    else
                        builder.SetPixel(new BigGustave.Pixel(c.R, c.G, c.B, alpha ? c.A : (byte)255, false), x, y);
                }
            builder.Save(stream);
        }
    }
}

namespace Aspose.Imaging.FileFormats.Ico
{
    using System.Collections.Generic;
    using Aspose.Imaging.ImageOptions;

    /// <summary>
    /// A multi-size icon: the image it is made from and the pages added to it, each written into the ICO
    /// file as a PNG image (sizes up to 256 pixels).
    /// </summary>
    public class IcoImage : Image
    {
        private readonly List<Image> _pages = new List<Image>();

        public IcoImage(Image image, IcoOptions options)
        {
            _pages.Add(image);
        }

        public void AddPage(Image page)
        {
            _pages.Add(page);
        }

        public override void Resize(int width, int height, ResizeType type)
        {
            foreach (var page in _pages)
                page.Resize(width, height, type);
        }

        public override void Save(Stream stream, ImageOptionsBase options) => Save(stream);

        public override void Save(Stream stream)
        {
            var images = new List<(RasterImage Page, byte[] Png)>();
            foreach (var page in _pages)
            {
                var raster = (RasterImage)page;
                using var png = new MemoryStream();
                raster.Save(png, new PngOptions { ColorType = Png.PngColorType.TruecolorWithAlpha });
                images.Add((raster, png.ToArray()));
            }

            using var writer = new BinaryWriter(stream, System.Text.Encoding.ASCII, leaveOpen: true);
            writer.Write((ushort)0);
            writer.Write((ushort)1);
            writer.Write((ushort)images.Count);
            int offset = 6 + 16 * images.Count;
            foreach (var (page, png) in images)
            {
                writer.Write((byte)(page.Width >= 256 ? 0 : page.Width));
                writer.Write((byte)(page.Height >= 256 ? 0 : page.Height));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((ushort)1);
                writer.Write((ushort)32);
                writer.Write(png.Length);
                writer.Write(offset);
                offset += png.Length;
            }
            foreach (var (_, png) in images)
                writer.Write(png);
        }

        public override void Dispose()
        {
            foreach (var page in _pages)
                page.Dispose();
        }
    }
}
