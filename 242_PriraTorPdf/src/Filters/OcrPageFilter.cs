/*
 * Adds a hidden text layer to a PDF page using OCR. The page is rasterised to TIFF in memory at
 * the configured resolution, and the stream is rewound and passed to the engine obtained from the
 * factory in the constructor. The recognised words are sorted left to right and written as
 * invisible text fragments, placed by converting their pixel coordinates back to page coordinates
 * at the same resolution. The filter owns that engine and releases it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using PriraTor.WebApps.Ocr;
using PriraTor.Ocr.Logging;
using PriraTor.WebApps.Ocr.Recognition;

namespace PriraTor.Pdf.Filters
{
    public class OcrPageFilter : IPageFilter, IDisposable
    {
        #region Privates

        private readonly ILog _log;

        #endregion

        public OcrPageOptions Options { get; }

        /// <summary>
        /// Holds the single IEngine created in the constructor, not a factory; every page this
        /// filter processes reuses that instance.
        /// </summary>
        public IEngine EngineFactory { get; }

        public OcrPageFilter(OcrPageOptions options, IEngineFactory engineFactory, ILog log = null)
        {
            // A null options argument throws at once, while a missing logger falls back to the
            // class logger.
            this.Options = options ?? throw new ArgumentNullException("options");
            _log = log ?? LogProvider.GetCurrentClassLogger();
            this.EngineFactory = engineFactory.Create();
        }

        public async Task ExecuteAsync(PageFilterContext page_context)
        {
            using (MemoryStream tiff_stream = new MemoryStream())
            {
                // Task.Run moves the blocking rasterise and OCR work onto the thread pool;
                // ConfigureAwait(false) lets the continuations run without the caller's context.
                await Task.Run(
                    () => page_context.RasteriseAsTiff(Options.RasterResolution, tiff_stream)
                ).ConfigureAwait(false);

                // Rasterising leaves the stream positioned after the written data; without this
                // rewind the engine would start reading at the end and find no image.
                tiff_stream.Position = 0;

                _log.Info("Recognising text on page");

                List<RecognitionWord> page = await Task.Run(
                    () => EngineFactory.OcrTiffPage(tiff_stream)
                ).ConfigureAwait(false);

                _log.Info("Writing OCR recognition words to page");

                WriteOcrText(page_context, page);
            }
        }

        private void WriteOcrText(PageFilterContext page_context, List<RecognitionWord> recognition_words)
        {
            // sort words
            RecognitionWordSorter.SortWords(recognition_words, RecognitionWordSortMode.LeftToRightX);

            // rectangle for page
            Rectangle pdf_page_rect = page_context.GetRect(true);

            // current text blob
            TextBuilder builder = page_context.CreateTextBuilder();

            foreach (RecognitionWord word in recognition_words)
            {
                TextFragment fragment = new TextFragment(word.Text);

                fragment.HorizontalAlignment = HorizontalAlignment.Left;
                fragment.VerticalAlignment = VerticalAlignment.Top;

                FontStyles fontStyles = FontStyles.Regular;

                if (word.FontBold)
                    fontStyles |= FontStyles.Bold;

                if (word.FontItalic)
                    fontStyles |= FontStyles.Italic;

                // Word boxes come back in raster pixels, so they must be converted with the same
                // RasterResolution used for rasterising, or the text would drift away from the
                // image.
                Rectangle area = UnitConverter.ConvertPixelCoordinatesToPdfCoordinates(word.Area, pdf_page_rect, Options.RasterResolution);
                Position baseline = UnitConverter.ConvertPixelCoordinatesToPdfCoordinates(new System.Drawing.Point(word.Left, word.BaseLine), pdf_page_rect, Options.RasterResolution);

                // The fragment is both marked invisible and given the invisible rendering mode, so
                // it does not paint over the scanned image but still becomes page text.
                fragment.TextState.Invisible = true;
                fragment.TextState.Font = GetFontByNameOrDefault(word.FontFamily);
                fragment.TextState.FontSize = Convert.ToSingle(word.FontSize);
                fragment.TextState.FontStyle = fontStyles;
                fragment.TextState.RenderingMode = TextRenderingMode.Invisible;
                fragment.BaselinePosition = baseline;
                // The fragment's position is the lower-left corner of the converted word box, and
                // the baseline is set separately from the word's left edge and baseline.
                fragment.Position = new Position(area.LLX, area.LLY);

                builder.AppendText(fragment);
            }
        }

        /// <summary>
        /// Any exception from the lookup falls back to Arial, not only a missing font; if the Arial
        /// lookup also throws, that exception reaches the caller.
        /// </summary>
        private Font GetFontByNameOrDefault(string font_family)
        {
            try
            {
                return FontRepository.FindFont(font_family, true);
            }
            catch
            {
                _log.Trace($"Could not find font '{font_family}', using default");

                return FontRepository.FindFont("Arial", true);
            }
        }

        #region IDisposable Support

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing, so the engine is disposed at most
            // once.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).

                    EngineFactory.Dispose();
                }

                IsDisposed = true;
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
