/*
 * Straightens skewed pages by replacing them with a deskewed image. ExecuteAsync rasterises the
 * page to an in-memory TIFF and passes it to the OCR engine's DeskewTiffImage. The engine returns
 * a skew angle, a confidence and a new image size. When the skew is non-zero and confident enough,
 * the original page is replaced with a raster page built from the same stream. The filter owns the
 * engine it creates and releases it in Dispose.
 */
using PriraTor.WebApps.Ocr;
using PriraTor.Ocr.Logging;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.Pdf.Filters
{
    public class DeskewPageOptions
    {
        public Size RasterResolution { get; set; } = new Size(200, 200);
    }

    public class DeskewPageFilter : IPageFilter, IDisposable
    {
        private readonly ILog _log;

        public DeskewPageOptions Options { get; }
        public IEngine OcrEngine { get; }

        public DeskewPageFilter(DeskewPageOptions options, IEngineFactory engine, ILog log = null)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));

            _log = log ?? LogProvider.GetCurrentClassLogger();

            // The engine is created once here and reused for every page.
            OcrEngine = engine.Create();
        }

        public async Task ExecuteAsync(PageFilterContext page_context)
        {
            using (MemoryStream tiff_stream = new MemoryStream())
            {
                await Task.Run(() =>
                {
                    page_context.RasteriseAsTiff(Options.RasterResolution, tiff_stream);
                }).ConfigureAwait(false);

                // Rasterising leaves the stream at its end, so it is rewound before the engine
                // reads it.
                tiff_stream.Position = 0;

                _log.Info("Detecting page skew angle and confidence");
                var deskewResult = await Task.Run(() => OcrEngine.DeskewTiffImage(tiff_stream)).ConfigureAwait(false);

                float skewAngle = deskewResult.Angle;
                float skewConfidence = deskewResult.Confidence;
                // This size, not the original page size, sets the dimensions of the replacement
                // page and its image.
                Size size = deskewResult.NewImageSize;
                _log.Info(string.Format("Deskew result: Angle={0} Confidence={1}", skewAngle, skewConfidence));
                // A confidence below 10 leaves the page untouched. The replacement turns the page
                // into an image, so any text on the original page is lost.
                if (skewAngle != 0 && skewConfidence >= 10)
                {
                    _log.Info("Replacing page with deskewed raster image");
                    // The same raster resolution used for rasterising is passed on, so pixel sizes
                    // are converted back into page size at that resolution.
                    page_context.ReplacePageWithRasterImage(tiff_stream, size, Options.RasterResolution);
                }
            }
        }


        private static int SanitiseRotation(int value)
        {
            // force into the range -360 to 360
            value = value % 360;
            // fix up negative numbers if there are any
            if (value < 0) value = value + 360;
            return value;
        }

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The engine was created by this filter in its constructor, so the filter is
                    // responsible for disposing of it.
                    this.OcrEngine.Dispose();
                }

                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
