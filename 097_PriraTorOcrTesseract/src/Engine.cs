/*
 * Runs Tesseract OCR and page-geometry checks over one English-language engine that is created in
 * the constructor, shared by every call and released by Dispose. OcrTiffPage and OcrImageAsync
 * turn their input bytes into a Pix and pass it to ocrImage. ocrImage walks the recognised page
 * from block down to symbol and builds one RecognitionWord per non-blank word, with one letter per
 * symbol. DeterminePageRotation and DeskewTiffImage load a TIFF page for layout work instead;
 * deskewing also overwrites the caller's stream with the corrected image.
 */
using PriraTor.Ocr.Logging;
using PriraTor.WebApps.Ocr;
using PriraTor.WebApps.Ocr.Recognition;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Tesseract;

namespace PriraTor.Ocr.Tesseract
{
    public class Engine : IEngine, IDisposable
    {
        /// <summary>
        /// Style suffixes that SanitiseFontName strips, ignoring case, from the end of Tesseract
        /// font names so that only the family is left.
        /// </summary>
        static readonly string[] FONT_SUFFIXES = new []
        {
            "_Bold",
            "_Condensed",
            "_Heavy",
            "_Italic",
            "_Light",
            "_Medium",
            "_Semi-Bold",
            "_Semi-Condensed",
            "_Semi-Heavy",
            "_Semi-Light",
            "_Thin",
            "_Ultra-Bold",
            "_Ultra-Condensed",
            "_Ultra-Heavy",
            "_Ultra-Light"
        };
        readonly ILog _log;
        readonly TesseractEngine _engine;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataPath">Path to the Tesseract-OCR Data directory containing the trained data file(s)</param>
        /// <param name="log">Optional logger; the current class logger is used when none is given</param>
        public Engine(string dataPath, ILog log = null)
        {
            _log = log ?? LogProvider.GetCurrentClassLogger();
            _log.Info($"Initialising TesseractEngine: DataDirectory={dataPath}");
            // The "eng" trained data must exist under dataPath; this single engine instance is
            // reused by every recognition and rotation call.
            _engine = new TesseractEngine(dataPath, "eng", EngineMode.Default);
        }
        
        public List<RecognitionWord> OcrTiffPage(MemoryStream tiff_page_stream)
        {
            _log.Info("Loading TIFF memory stream as Pix");
            // ToArray copies the whole stream whatever its Position, so the caller need not rewind
            // it first.
            return ocrImage(Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()));
        }

        public async Task<List<RecognitionWord>> OcrImageAsync(Stream image_stream)
        {
            using (var buffer = new MemoryStream())
            {
                // Copying starts at the source stream's current position, so anything before it is
                // not loaded.
                await image_stream.CopyToAsync(buffer).ConfigureAwait(false);

                _log.Info("Loading image stream as Pix");
                return ocrImage(Pix.LoadFromMemory(buffer.ToArray()));
            }
        }

        /// <summary>
        /// Takes ownership of loaded_image and disposes it once recognition ends.
        /// </summary>
        private List<RecognitionWord> ocrImage(Pix loaded_image)
        {
            var words = new List<RecognitionWord>();

            using (var image = loaded_image)
            {
                _log.Info($"Recognising text on image: Width={image.Width} Height={image.Height}");
                using (var page = _engine.Process(image, PageSegMode.Auto))
                {
                    using (var iter = page.GetIterator())
                    {
                        _log.Debug("Enumerating page results");
                        // Each inner loop's Next(level, element) returns false at the end of the
                        // enclosing level, which ends that loop and lets the outer loop move on;
                        // the outermost Next(Block) steps to the next block.
                        iter.Begin();

                        do
                        {
                            _log.Debug("Begin Block");
                            do
                            {
                                _log.Debug("Begin Paragraph");
                                do
                                {
                                    _log.Debug("Begin TextLine");
                                    do
                                    {
                                        // A word whose first symbol is blank is skipped whole, and
                                        // the enclosing loop moves straight on to the next word.
                                        if (!string.IsNullOrWhiteSpace(iter.GetText(PageIteratorLevel.Symbol)))
                                        {
                                            _log.Trace("Begin Word");
                                            var word = new RecognitionWord();
                                            do
                                            {
                                                _log.Trace("Begin Symbol");
                                                var rl = new RecognitionLetter();
                                                word.Letters.Add(rl);

                                                // Only the first character of the symbol text is
                                                // kept, so any further characters in a
                                                // multi-character symbol are dropped.
                                                rl.Character = iter.GetText(PageIteratorLevel.Symbol)[0];
                                                // Convert.ToInt32 rounds the float to the nearest
                                                // integer, with halves going to the even value: 87.5
                                                // gives 88 and 86.5 gives 86.
                                                rl.Confidence = Convert.ToInt32(iter.GetConfidence(PageIteratorLevel.Symbol));

                                                // Font attributes are read at word level, so every
                                                // letter in a word gets the same bold, italic,
                                                // family and size values.
                                                var font = iter.GetWordFontAttributes();
                                                rl.FontBold = font.FontInfo.IsBold;
                                                rl.FontFamily = SanitiseFontName(font.FontInfo.Name);
                                                rl.FontItalic = font.FontInfo.IsItalic;
                                                rl.FontSize = font.PointSize;

                                                // When Tesseract gives no box or baseline, Area and
                                                // BaseLine keep whatever defaults RecognitionLetter
                                                // has.
                                                if (iter.TryGetBoundingBox(PageIteratorLevel.Symbol, out Rect rectangle))
                                                {
                                                    rl.Area = new Rectangle(rectangle.X1, rectangle.Y1, rectangle.Width, rectangle.Height);
                                                }
                                                if (iter.TryGetBaseline(PageIteratorLevel.Symbol, out Rect baseline))
                                                {
                                                    rl.BaseLine = baseline.Y1;
                                                }

                                            }
                                            while (iter.Next(PageIteratorLevel.Word, PageIteratorLevel.Symbol));

                                            // The word is kept only if its combined Text is not
                                            // blank.
                                            if (!string.IsNullOrWhiteSpace(word.Text))
                                            {
                                                words.Add(word);
                                            }
                                        }
                                    }
                                    while (iter.Next(PageIteratorLevel.TextLine, PageIteratorLevel.Word));
                                }
                                while (iter.Next(PageIteratorLevel.Para, PageIteratorLevel.TextLine));
                            }
                            while (iter.Next(PageIteratorLevel.Block, PageIteratorLevel.Para));
                        } while (iter.Next(PageIteratorLevel.Block));
                    }
                }
            }

            _log.Info($"OCR found {words.Count} words");

            return words;
        }

        /// <summary>
        /// Repeats full passes over FONT_SUFFIXES until a pass removes nothing, so stacked suffixes
        /// come off in any order. For example, "Arial_Bold_Italic" loses "_Italic" in the first
        /// pass and "_Bold" in the second, giving "Arial".
        /// </summary>
        private static string SanitiseFontName(string font_name)
        {
            bool done = false;
            while (!done)
            {
                done = true;
                foreach (var to_remove in FONT_SUFFIXES)
                {
                    if (font_name.EndsWith(to_remove, StringComparison.OrdinalIgnoreCase))
                    {
                        font_name = font_name.Substring(0, font_name.Length - to_remove.Length);
                        done = false;
                    }
                }
            }

            // Remaining underscores become spaces, so "Times_New_Roman" becomes "Times New Roman".
            return font_name.Replace('_', ' ');
        }

        /// <summary>
        /// Returns Tesseract's best orientation and its confidence; any exception is logged and
        /// gives (0, -1), so a confidence of -1 marks failure.
        /// </summary>
        public (int, float) DeterminePageRotation(MemoryStream tiff_page_stream)
        {
            try
            {
                _log.Info("Loading TIFF memory stream as Pix");
                using (var image = Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()))
                {
                    _log.Info($"Processing image: Width={image.Width} Height={image.Height}");
                    using (var page = _engine.Process(image, PageSegMode.Auto))
                    {
                        _log.Info("Detecting best orientation");
                        // The orientation is read from the page that Process produced, so the full
                        // recognition pass above has to run first.
                        page.DetectBestOrientation(out int rotation, out float confidence);
                        return (rotation, confidence);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, ex.Message);
                return (0, -1);
            }
        }

        /// <summary>
        /// On success, replaces the contents of tiff_page_stream with the deskewed page as an LZW
        /// TIFF and rewinds it; on an exception, returns (0, -1, Size.Empty).
        /// </summary>
        public (float Angle, float Confidence, Size NewImageSize) DeskewTiffImage(MemoryStream tiff_page_stream)
        {
            try
            {
                _log.Debug("Loading TIFF memory stream as Pix");
                using (var image = Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()))
                {
                    _log.Info($"Deskewing image: Width={image.Width} Height={image.Height}");
                    using (var deskewed_image = image.Deskew(out Scew scew))
                    {
                        // unfortunately can't seem to get to the underlying Pix data in the TIFF image,
                        // so need to save the image and read that back in as a memory stream
                        string temp_filepath = Path.GetTempFileName();
                        deskewed_image.Save(temp_filepath, ImageFormat.TiffLzw);
                        
                        // DeleteOnClose removes the temporary file as soon as the stream is
                        // closed.
                        using (var fs = new FileStream(temp_filepath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose))
                        {
                            // Truncating first keeps a shorter deskewed file from leaving stale
                            // bytes of the old image at the end; rewinding lets the caller read
                            // from the start.
                            tiff_page_stream.SetLength(0);
                            fs.CopyTo(tiff_page_stream);
                            tiff_page_stream.Position = 0;
                        }
                        // The size comes from the deskewed image, not the input, so callers can
                        // see whether deskewing changed the dimensions.
                        var size = new Size(deskewed_image.Width, deskewed_image.Height);
                        return (scew.Angle, scew.Confidence, size);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, ex.Message);
                return (0, -1, Size.Empty);
            }
        }

        #region IDisposable Support
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Only a call with disposing true releases _engine; IsDisposed is set either way, so
        /// further calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Checks the engine's own flag so it is not disposed a second time if
                    // something else has already released it.
                    if (!_engine.IsDisposed)
                    {
                        _engine.Dispose();
                    }
                }

                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
