// Stand-in for Aspose.PDF (paid, not served for use here): a page, its boxes, rotation, image
// placing and the absorbers' visits. Page work is handed on to PDFsharp; text and image
// placements are read back with PdfPig.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;


namespace Aspose.Pdf
{
    public class Page : IDisposable
    {
        internal Page(Document document, PdfPage inner)
        {
            Document = document;
            _inner = inner;
        }

        internal Document Document { get; }

        private PageInfo _pageInfo;
        private Paragraphs _paragraphs;

        /// <summary>The page's size and margins.</summary>
        public PageInfo PageInfo => _pageInfo ??= new PageInfo(this);

        /// <summary>What is placed on the page (see Image.cs).</summary>
        public Paragraphs Paragraphs => _paragraphs ??= new Paragraphs(this);

        private PdfPage _inner;

        /// <summary>Follows the page when its document was saved and read back.</summary>
        internal PdfPage Inner => _inner = Document.Current(_inner);

        public int Number => Array.IndexOf(Document.Inner.Pages.Cast<PdfPage>().ToArray(), Inner) + 1;

        public Rotation Rotate
        {
            get => IntToRotation(Inner.Rotate);
            set => Inner.Rotate = RotationToInt(value);
        }

        public int RotationToInt(Rotation rotation)
        {
            switch (rotation)
            {
                case Rotation.on90: return 90;
                case Rotation.on180: return 180;
                case Rotation.on270: return 270;
                default: return 0;
            }
        }

        public Rotation IntToRotation(int degrees)
        {
            switch (((degrees % 360) + 360) % 360)
            {
                case 90: return Rotation.on90;
                case 180: return Rotation.on180;
                case 270: return Rotation.on270;
                default: return Rotation.None;
            }
        }

        public Rectangle Rect => Rectangle.From(Inner.MediaBox);

        public Rectangle CropBox => Rectangle.From(Inner.CropBox.IsZero ? Inner.MediaBox : Inner.CropBox);

        public Rectangle GetPageRect(bool considerRotation)
        {
            var r = Rectangle.From(Inner.MediaBox);
            if (considerRotation && (Rotate == Rotation.on90 || Rotate == Rotation.on270))
                return new Rectangle(r.LLY, r.LLX, r.URY, r.URX);
            return r;
        }

        public void SetPageSize(double width, double height)
        {
            Inner.Width = XUnit.FromPoint(width);
            Inner.Height = XUnit.FromPoint(height);
        }

        public void AddImage(Stream imageStream, Rectangle rectangle, int width, int height, bool autoAdjust)
        {
            using (var gfx = XGraphics.FromPdfPage(Inner))
            using (var image = PdfSharp.Drawing.XImage.FromStream(imageStream))
            {
                double pageHeight = Inner.Height.Point;
                gfx.DrawImage(image, rectangle.LLX, pageHeight - rectangle.URY, rectangle.Width, rectangle.Height);
            }
        }

        public void Accept(Text.TextFragmentAbsorber absorber)
        {
            using (var pig = UglyToad.PdfPig.PdfDocument.Open(Document.ToBytes()))
            {
                var page = pig.GetPage(Number);
                var before = absorber.TextFragments.Count;
                absorber.Visit(page);
                foreach (var fragment in absorber.TextFragments.Skip(before))
                    fragment.Page = this;
            }
        }

        public void Accept(ImagePlacementAbsorber absorber)
        {
            using (var pig = UglyToad.PdfPig.PdfDocument.Open(Document.ToBytes()))
            {
                var page = pig.GetPage(Number);
                foreach (var image in page.GetImages())
                {
                    var b = image.BoundingBox;
                    absorber.ImagePlacements.Add(new ImagePlacement(new Rectangle(b.Left, b.Bottom, b.Right, b.Top), new XImage(XImage.FromFilterName(LastFilter(image)))));
                }
            }
        }

        private static string LastFilter(UglyToad.PdfPig.Content.IPdfImage image)
        {
            if (!image.ImageDictionary.TryGet(UglyToad.PdfPig.Tokens.NameToken.Filter, out var filter))
                return null;
            if (filter is UglyToad.PdfPig.Tokens.NameToken name)
                return name.Data;
            if (filter is UglyToad.PdfPig.Tokens.ArrayToken array && array.Data.Count > 0 && array.Data[array.Data.Count - 1] is UglyToad.PdfPig.Tokens.NameToken last)
                return last.Data;
            return null;
        }

        public Annotations.AnnotationCollection Annotations => new Annotations.AnnotationCollection(this);

        public void Accept(Annotations.AnnotationSelector selector)
        {
            selector.Visit(this);
        }

        /// <summary>Draws the stamp's text into the page's content.</summary>
        public void AddStamp(TextStamp stamp)
        {
            stamp.Put(this);
        }

        /// <summary>The page background colour; none (null) unless one is set.</summary>
        public Color Background { get; set; }

        public void FreeMemory()
        {
        }

        public void Dispose()
        {
        }
    }
}
