/*
 * Wraps one page while it passes through the page filters, giving them its content, rotation and
 * raster and recording what they decided. Filters read or replace the page through a shared
 * accessor. They also set one-way flags (rotation changed, page replaced, marked for deletion,
 * completed) that the transformer reads to stop the filter chain and to decide whether the page is
 * saved, swapped or removed. Disposing releases the page raster when it is disposable.
 */
using System;
using System.Drawing;
using System.Linq;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf
{
    public sealed class PageFilterContext : IPdfPageAccessor, IDisposable
    {
        private readonly ILogger _logger;
        private readonly PdfPageAccessor _pageAccessor;
        private readonly TiffImageToPdfImageConverter _imageConverter;

        public PdfPage Page
        {
            get => _pageAccessor.Page;
            // Writes through the accessor, which the rasteriser was also given, so both hold the
            // replacement page.
            set => _pageAccessor.Page = value;
        }

        internal PageFilterContext(PdfPageAccessor pageAccessor, int index, TiffImageToPdfImageConverter imageConverter, IPdfPageTiffRaster pageRaster, ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _pageAccessor = pageAccessor ?? throw new ArgumentNullException(nameof(pageAccessor));
            PageRaster = pageRaster;
            _imageConverter = imageConverter;
            Index = index;
            // One-based number for logs: index 0 gives page 1.
            Number = index + 1;
        }

        public int Index { get; }

        public int Number { get; }

        public int Rotation
        {
            get => Page.Rotation;
            set
            {
                _logger.LogDebug($"Setting rotation for page {Number} = {value}");
                Page.Rotation = value;
                // Never reset, even if the rotation is later set back to its old value.
                RotationWasModified = true;
            }
        }

        public bool RotationWasModified { get; private set; }

        public PdfStandardRectangle MediaBox => Page.MediaBox;

        public IPdfPageTiffRaster PageRaster { get; }

        public bool HasTextContent()
        {
            var extractor = new PdfContentExtractor(Page);
            var fragments = extractor.ExtractTextFragments();
            // Whitespace-only fragments still count as text, since only null or empty text is
            // excluded.
            return fragments.Any(fragment => !string.IsNullOrEmpty(fragment.Text));
        }

        public bool HasImageContent()
        {
            var extractor = new PdfContentExtractor(Page);
            var images = extractor.ExtractImages(false);
            return images.Any();
        }

        public void ReplacePageWithRasterImage(System.IO.Stream stream, Size size, Size resolution)
        {
            _logger.LogInformation($"Inserting new page at {Number}");
            var newPage = new PdfPage();
            // Each page dimension in points comes from the pixel count and the resolution on the
            // same axis.
            var height = UnitConverter.ConvertPixelsToPoints(size.Height, resolution.Height);
            var width = UnitConverter.ConvertPixelsToPoints(size.Width, resolution.Width);

            _logger.LogDebug($"Setting page size: Width={width} Height={height}");
            newPage.Width = width;
            newPage.Height = height;

            _logger.LogInformation($"Adding image: Size={size} Resolution={resolution}");
            var image = _imageConverter.Convert(stream);
            // The image is stretched from the origin to fill the whole new page; the old page
            // leaves the context here, not the document.
            newPage.Graphics.DrawImage(image, 0, 0, width, height);
            Page = newPage;
            PageWasReplaced = true;
        }

        public bool PageWasReplaced { get; private set; }

        public void MarkForDeletion()
        {
            _logger.LogInformation($"Marking page {Number} for deletion");
            MarkedForDeletion = true;
        }

        public bool MarkedForDeletion { get; private set; }

        public void Complete()
        {
            IsCompleted = true;
        }

        public bool IsCompleted { get; private set; }

        public void Dispose()
        {
            if(PageRaster is IDisposable d)
                d.Dispose();
        }
    }
}
