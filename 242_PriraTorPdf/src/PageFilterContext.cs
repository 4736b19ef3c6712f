using Aspose.Pdf;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;
using PriraTor.Ocr.Logging;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace PriraTor.Pdf
{
    /// <summary>
    /// Wraps one page and its document for page filters, and records what the filters have decided
    /// about the page.
    /// </summary>
    public class PageFilterContext
    {
        private readonly ILog _log;

        /// <summary>
        /// The document is kept because rasterising, inserting pages and deleting pages all work
        /// through the document, not the page.
        /// </summary>
        private Document Document { get; }
        /// <summary>
        /// The setter is private because ReplacePageWithRasterImage swaps in the new page, so later
        /// calls act on the replacement.
        /// </summary>
        private Page Page { get; set; }

        public PageFilterContext(Document document, Page page, ILog log = null)
        {
            _log = log ?? LogProvider.GetCurrentClassLogger();

            Document = document ?? throw new ArgumentNullException(nameof(document));
            Page = page ?? throw new ArgumentNullException(nameof(page));
        }

        public int Number
        {
            get
            {
                return Page.Number;
            }
        }

        public int Rotation
        {
            get
            {
                // The Aspose rotation enum is converted to a number of degrees, the form that
                // filters such as auto-rotate work with.
                return Page.RotationToInt(Page.Rotate);
            }
            set
            {
                _log.Trace(string.Format("Setting rotation for page {0} = {1}", Page.Number, value));
                Page.Rotate = Page.IntToRotation(value);

                // This is set even when the new value equals the old one; callers that care
                // compare first.
                RotationWasModified = true;
            }
        }

        public bool RotationWasModified { get; private set; }

        public Aspose.Pdf.Rectangle GetRect(bool consider_rotation)
        {
            _log.Trace(string.Format("Getting rect for page {0}", Page.Number));
            return Page.GetPageRect(consider_rotation);
        }

        public TextBuilder CreateTextBuilder()
        {
            _log.Trace(string.Format("Creating text builder for page {0}", Page.Number));
            return new TextBuilder(Page);
        }

        public bool HasTextContent()
        {
            TextFragmentAbsorber absorber = new TextFragmentAbsorber();
            // The absorber visits the page and collects its text fragments. The result counts only
            // fragments with non-empty text.
            Page.Accept(absorber);

            return absorber.TextFragments.Any(fragment => !string.IsNullOrEmpty(fragment.Text));
        }

        public bool HasImageContent()
        {
            var absorber = new ImagePlacementAbsorber();
            Page.Accept(absorber);

            return absorber.ImagePlacements.Any();
        }

        public void RasteriseAsTiff(Size resolution, Stream stream)
        {
            Resolution res = new Resolution(resolution.Width, resolution.Height);
            // LZW is a lossless compression, and Margins() is the third TiffSettings argument.
            TiffSettings tiffSettings = new TiffSettings(CompressionType.LZW, ColorDepth.Default, new Margins());

            TiffDevice device = new TiffDevice(res, tiffSettings);

            _log.Info(string.Format("Rasterising page {0}", Page.Number));
            // Passing the same number as first and last page renders only this page, written to
            // the caller's stream at its current position and left at the end.
            device.Process(Document, Page.Number, Page.Number, stream);
        }

        public void ReplacePageWithRasterImage(Stream stream, Size size, Size resolution)
        {
            _log.Info(string.Format("Inserting new page at {0}", Page.Number));
            // The new page is inserted before the original, at its current number.
            Page insertedPage = Document.Pages.Insert(Page.Number);

            // The pixel size is converted to points at the raster resolution, so the new page
            // keeps the physical size of the image at that resolution.
            double pageHeightInPoints = UnitConverter.ConvertPixelsToPoints(size.Height, resolution.Height);
            double pageWidthInPoints = UnitConverter.ConvertPixelsToPoints(size.Width, resolution.Width);

            _log.Trace(string.Format("Setting page size: Width={0} Height={1}", pageWidthInPoints, pageHeightInPoints));
            insertedPage.SetPageSize(pageWidthInPoints, pageHeightInPoints);

            _log.Info(string.Format("Adding image: Size={0} Resolution={1}", size, resolution));
            Aspose.Pdf.Rectangle rectangle = new Aspose.Pdf.Rectangle(0, 0, pageWidthInPoints, pageHeightInPoints);
            insertedPage.AddImage(stream, rectangle, size.Width, size.Height, true);

            _log.Trace("Deleting original page");
            // The original is deleted only after the replacement has been fully built, using the
            // number Page reports at this point.
            Document.Pages.Delete(Page.Number);
            
            Page = insertedPage;
        }

        /// <summary>
        /// Only a flag is set; the page itself is removed elsewhere, not by this method.
        /// </summary>
        public void MarkForDeletion()
        {
            _log.Info(string.Format("Marking page {0} for deletion", Page.Number));

            MarkedForDeletion = true;
        }

        public bool MarkedForDeletion { get; private set; }

        /// <summary>
        /// Once completed, the page receives no further filters.
        /// </summary>
        public void Complete()
        {
            IsCompleted = true;
        }

        public bool IsCompleted { get; private set; }
    }
}
