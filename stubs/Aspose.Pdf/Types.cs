// Stand-in for Aspose.PDF (paid, not served for use here): rectangles, colours, image
// placements and save options, with only the members that the project's code uses.
using System;
using System.Collections.Generic;
using PdfSharp.Pdf;

namespace Aspose.Pdf
{
    public class Rectangle
    {
        public Rectangle(double llx, double lly, double urx, double ury)
        {
            LLX = llx;
            LLY = lly;
            URX = urx;
            URY = ury;
        }

        /// <summary>With normalizeCoordinates set, the corners are sorted so that LL is below and left of UR.</summary>
        public Rectangle(double llx, double lly, double urx, double ury, bool normalizeCoordinates)
            : this(normalizeCoordinates ? Math.Min(llx, urx) : llx, normalizeCoordinates ? Math.Min(lly, ury) : lly,
                normalizeCoordinates ? Math.Max(llx, urx) : urx, normalizeCoordinates ? Math.Max(lly, ury) : ury)
        {
        }

        public static Rectangle Trivial => new Rectangle(0, 0, 0, 0);

        internal static Rectangle From(PdfRectangle r) => new Rectangle(r.X1, r.Y1, r.X2, r.Y2);

        /// <summary>The four corners: lower left, upper left, upper right, lower right.</summary>
        public Point[] ToPoints() => new[] { new Point(LLX, LLY), new Point(LLX, URY), new Point(URX, URY), new Point(URX, LLY) };

        public double LLX { get; }
        public double LLY { get; }
        public double URX { get; }
        public double URY { get; }
        public double Width => URX - LLX;
        public double Height => URY - LLY;

        public System.Drawing.Rectangle ToRect()
        {
            return new System.Drawing.Rectangle((int)LLX, (int)LLY, (int)Math.Round(Width), (int)Math.Round(Height));
        }
    }

    public sealed class Color
    {
        private Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black { get; } = new Color(0, 0, 0);
        public static Color White { get; } = new Color(255, 255, 255);
        public static Color Transparent { get; } = new Color(0, 0, 0, 0);

        public static Color FromRgb(double r, double g, double b) => new Color((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));

        public static Color FromRgb(System.Drawing.Color color) => new Color(color.R, color.G, color.B);
    }

    public sealed class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum HorizontalAlignment
    {
        None,
        Left,
        Center,
        Right,
        Justify
    }

    public enum VerticalAlignment
    {
        None,
        Top,
        Center,
        Bottom
    }

    public sealed class ImagePlacement
    {
        internal ImagePlacement(Rectangle rectangle, XImage image = null)
        {
            Rectangle = rectangle;
            Image = image;
        }

        public Rectangle Rectangle { get; }
        public XImage Image { get; }
    }

    /// <summary>An image placed on a page; the stand-in keeps the filter its data is encoded with.</summary>
    public sealed class XImage
    {
        internal XImage(ImageFilterType filterType)
        {
            FilterType = filterType;
        }

        public ImageFilterType FilterType { get; }

        /// <summary>Maps the last filter of a PDF image's /Filter entry.</summary>
        internal static ImageFilterType FromFilterName(string name)
        {
            switch (name)
            {
                case null: return ImageFilterType.None;
                case "FlateDecode": return ImageFilterType.Flate;
                case "DCTDecode": return ImageFilterType.Jpeg;
                case "JPXDecode": return ImageFilterType.Jpeg2000;
                case "CCITTFaxDecode": return ImageFilterType.CCITT;
                case "JBIG2Decode": return ImageFilterType.JBIG2;
                default: return ImageFilterType.Other;
            }
        }
    }

    public enum ImageFilterType
    {
        None,
        Flate,
        Jpeg,
        Jpeg2000,
        CCITT,
        JBIG2,
        Other
    }

    public class ImagePlacementAbsorber
    {
        public List<ImagePlacement> ImagePlacements { get; } = new List<ImagePlacement>();
    }

    public abstract class SaveOptions
    {
    }

    public enum SaveFormat
    {
        Pdf,
        Doc,
        DocX,
        Excel,
        Html
    }

    public abstract class LoadOptions
    {
    }

    public class MhtLoadOptions : LoadOptions
    {
    }

    public class HtmlLoadOptions : LoadOptions
    {
    }

    public class DocSaveOptions : SaveOptions
    {
        public enum DocFormat
        {
            Doc,
            DocX
        }

        public DocFormat Format { get; set; }
    }

    public class ExcelSaveOptions : SaveOptions
    {
        public enum ExcelFormat
        {
            XMLSpreadSheet2003,
            XLSX
        }

        public ExcelFormat Format { get; set; }
    }
}

namespace Aspose.Pdf.Optimization
{
    public class ImageCompressionOptions
    {
        public bool CompressImages { get; set; }
        public int ImageQuality { get; set; }
    }

    public class OptimizationOptions
    {
        public ImageCompressionOptions ImageCompressionOptions { get; } = new ImageCompressionOptions();
    }
}

namespace Aspose.Pdf.Facades
{
    public class PdfContentEditor : IDisposable
    {
        public Document Document { get; private set; }

        public void BindPdf(System.IO.Stream stream)
        {
            Document = new Document(stream);
        }

        public void DeleteImage(int pageNumber, int[] imageIndexes)
        {
            throw new NotSupportedException("Deleting images from a page is not part of this stand-in.");
        }

        public void Dispose()
        {
            Document?.Dispose();
        }
    }
}

namespace Aspose.Pdf.Devices
{
    public enum CompressionType
    {
        None,
        LZW,
        CCITT4
    }

    public enum ColorDepth
    {
        Default,
        Format1bpp,
        Format8bpp,
        Format24bpp
    }

    public class Margins
    {
    }

    public class Resolution
    {
        public Resolution(int value) : this(value, value)
        {
        }

        public Resolution(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }
        public int Y { get; }
    }

    public class TiffSettings
    {
        public TiffSettings(CompressionType compression, ColorDepth depth, Margins margins)
        {
            Compression = compression;
            Depth = depth;
            Margins = margins;
        }

        public CompressionType Compression { get; }
        public ColorDepth Depth { get; }
        public Margins Margins { get; }
    }

    public class TiffDevice
    {
        public TiffDevice(Resolution resolution, TiffSettings settings)
        {
            Resolution = resolution;
            Settings = settings;
        }

        public Resolution Resolution { get; }
        public TiffSettings Settings { get; }

        public void Process(Document document, int fromPage, int toPage, System.IO.Stream output)
        {
            throw new NotSupportedException("Rendering pages to TIFF is not part of this stand-in.");
        }
    }
}
