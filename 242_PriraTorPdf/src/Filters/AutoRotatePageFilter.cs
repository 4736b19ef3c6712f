/*
 * Detects a page's orientation with an OCR engine and corrects the page's rotation. ExecuteAsync
 * rasterises the page to an in-memory TIFF through PageFilterContext and passes that image to the
 * engine, which returns a detected angle and a confidence. Only a confident 90, 180 or 270 result
 * changes the rotation. The filter creates its engine in the constructor and disposes of it in
 * Dispose, so each instance should be disposed when the pipeline finishes.
 */
using PriraTor.WebApps.Ocr;
using PriraTor.Ocr.Logging;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.Pdf.Filters
{
    public class AutoRotatePageOptions
    {
        public Size RasterResolution { get; set; } = new Size(200, 200);
    }

    public class AutoRotatePageFilter : IPageFilter, IDisposable
    {
        private readonly ILog _log;

        public AutoRotatePageOptions Options { get; }
        public IEngine OcrEngine { get; }

        public AutoRotatePageFilter(AutoRotatePageOptions options, IEngineFactory engine, ILog log = null)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));

            _log = log ?? LogProvider.GetCurrentClassLogger();

            // The engine is created once here and reused for every page this filter processes.
            OcrEngine = engine.Create();
        }

        public async Task ExecuteAsync(PageFilterContext page_context)
        {
            // The TIFF exists only for the detection call and is released when this block ends.
            using (MemoryStream tiff_stream = new MemoryStream())
            {
                await Task.Run(() =>
                {
                    page_context.RasteriseAsTiff(Options.RasterResolution, tiff_stream);
                }).ConfigureAwait(false);

                // Rasterising leaves the stream positioned at its end, so it is rewound before the
                // engine reads it.
                tiff_stream.Position = 0;

                _log.Info("Detecting page rotation");
                // Item1 is the detected angle and Item2 its confidence, as used in the check
                // below.
                var rotationResult = await Task.Run(() => OcrEngine.DeterminePageRotation(tiff_stream)).ConfigureAwait(false);
                // Results with confidence under 15 are ignored, as is an angle of 0 or less, which
                // means no correction is needed.
                if (rotationResult.Item1 > 0 && rotationResult.Item2 >= 15)
                {
                    int newRotation = page_context.Rotation;
                    switch(rotationResult.Item1)
                    {
                        case 90:
                            _log.Debug("Rotating page -90 degrees");
                            // The correction runs opposite to the detected angle: with a current
                            // rotation of 0, 0 - 90 = -90, which SanitiseRotation turns into 270.
                            newRotation -= 90;
                            break;
                        case 180:
                            _log.Debug("Rotating page +180 degrees");
                            newRotation += 180;
                            break;
                        case 270:
                            _log.Debug("Rotating page +90 degrees");
                            newRotation += 90;
                            break;
                        default:
                            _log.Warn(string.Format("Not rotating page, {0} is not a valid rotation amount", rotationResult.Item1));
                            break;
                    }

                    // For example, a rotation of 270 plus a 90 correction gives 360, which becomes
                    // 0.
                    newRotation = SanitiseRotation(newRotation);
                    _log.Debug(string.Format("New page rotation = {0}", newRotation));

                    // The Rotation setter always flags RotationWasModified, so it is called only
                    // when the value actually changes.
                    if (newRotation != page_context.Rotation)
                    {
                        page_context.Rotation = newRotation;
                    }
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
