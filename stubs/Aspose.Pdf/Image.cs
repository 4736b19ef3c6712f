// Stand-in for Aspose.PDF (paid, not served for use here): a page's set-up (size and margins), its
// paragraphs and an image paragraph. An image is placed on the page when it is added, at the page's
// size and margins then: scaled to fit the area inside the margins (never above its pixel size, one
// pixel to a point), aspect kept, from the top left. The drawing is handed on to PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Aspose.Pdf
{
    public class MarginInfo
    {
        public double Left { get; set; } = 90;
        public double Right { get; set; } = 90;
        public double Top { get; set; } = 72;
        public double Bottom { get; set; } = 72;
    }

    /// <summary>The page's size in points, read from and written to the page itself.</summary>
    public class PageInfo
    {
        private readonly Page _page;

        internal PageInfo(Page page)
        {
            _page = page;
        }

        public double Width
        {
            get => _page.Inner.Width.Point;
            set => _page.Inner.Width = XUnit.FromPoint(value);
        }

        public double Height
        {
            get => _page.Inner.Height.Point;
            set => _page.Inner.Height = XUnit.FromPoint(value);
        }

        public MarginInfo Margin { get; set; } = new MarginInfo();
    }

    public abstract class BaseParagraph
    {
        internal abstract void Place(Page page);
    }

    public class Paragraphs
    {
        private readonly Page _page;
        private readonly List<BaseParagraph> _items = new List<BaseParagraph>();

        internal Paragraphs(Page page)
        {
            _page = page;
        }

        public int Count => _items.Count;

        public void Add(BaseParagraph paragraph)
        {
            paragraph.Place(_page);
            _items.Add(paragraph);
        }
    }

    public class Image : BaseParagraph
    {
        private Stream _imageStream;
        private PdfSharp.Drawing.XImage _image;

        public Stream ImageStream
        {
            get => _imageStream;
            set
            {
                _imageStream = value;
                _image = null;
            }
        }

        private PdfSharp.Drawing.XImage Loaded => _image ??= PdfSharp.Drawing.XImage.FromStream(_imageStream ?? throw new InvalidOperationException("The image has no ImageStream."));

        /// <summary>The bitmap's size in pixels.</summary>
        public System.Drawing.Size BitmapSize => new System.Drawing.Size(Loaded.PixelWidth, Loaded.PixelHeight);

        internal override void Place(Page page)
        {
            var margin = page.PageInfo.Margin;
            double areaWidth = page.PageInfo.Width - margin.Left - margin.Right;
            double areaHeight = page.PageInfo.Height - margin.Top - margin.Bottom;
            double scale = Math.Min(1, Math.Min(areaWidth / Loaded.PixelWidth, areaHeight / Loaded.PixelHeight));
            using (var gfx = XGraphics.FromPdfPage(page.Inner))
            {
                gfx.DrawImage(Loaded, margin.Left, margin.Top, Loaded.PixelWidth * scale, Loaded.PixelHeight * scale);
            }
        }
    }
}
