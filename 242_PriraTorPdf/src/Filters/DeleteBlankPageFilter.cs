/*
 * Removes blank pages. The filter rasterises the page to an in-memory TIFF, loads it with
 * Aspose.Imaging and lets ImageUtil decide from the share of white pixels whether the page is
 * blank. A blank page is only marked for deletion here; the page stays in the document while the
 * other pages are processed.
 */
using PriraTor.Ocr.Logging;
using PriraTor.Pdf.Imaging;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.Pdf.Filters
{
    public class DeleteBlankPageOptions
    {
        public bool ImproveColouredPageDetection { get; set; }
        /// <summary>
        /// This is the percentage of the page, centred, that is examined. The default of 97 ignores
        /// a 1.5% border on each side.
        /// </summary>
        public SizeF SearchAreaPercent { get; set; } = new SizeF(97f, 97f);
        /// <summary>
        /// This is the minimum percentage of white pixels in the searched area for a page to count
        /// as blank.
        /// </summary>
        public decimal BlankPageWhitePercent { get; set; } = 99.9M;
        public Size RasterResolution { get; set; } = new Size(200, 200);
    }

    public class DeleteBlankPageFilter : IPageFilter
    {
        private readonly ILog _log;

        public DeleteBlankPageOptions Options { get; }

        public DeleteBlankPageFilter(DeleteBlankPageOptions options, ILog log = null)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));

            _log = log ?? LogProvider.GetCurrentClassLogger();
        }

        public async Task ExecuteAsync(PageFilterContext page_context)
        {
            using (MemoryStream tiff_stream = new MemoryStream())
            {
                await Task.Run(() =>
                {
                    page_context.RasteriseAsTiff(Options.RasterResolution, tiff_stream);
                }).ConfigureAwait(false);

                // Rasterising leaves the stream at its end, so it is rewound before Aspose.Imaging
                // loads it.
                tiff_stream.Position = 0;

                using (var tiff_image = (Aspose.Imaging.FileFormats.Tiff.TiffImage)Aspose.Imaging.Image.Load(tiff_stream))
                {
                    ImageUtil imagingUtil = new ImageUtil(_log);
                    // Only the active frame is checked. ImageIsBlank returns false on any internal
                    // error, so a failure keeps the page.
                    bool pageIsBlank = await Task.Run(() => imagingUtil.ImageIsBlank(tiff_image.ActiveFrame, Options.SearchAreaPercent, Options.BlankPageWhitePercent, Options.ImproveColouredPageDetection)).ConfigureAwait(false);

                    if (pageIsBlank)
                    {
                        _log.Info("Page is blank");

                        // This only sets a flag; the page stays in the document until later
                        // processing acts on it.
                        page_context.MarkForDeletion();
                    }
                }
            }
        }
    }
}
