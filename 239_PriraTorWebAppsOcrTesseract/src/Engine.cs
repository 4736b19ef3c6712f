/*
 * Reads text from page images with one Tesseract engine loaded with English data, and also detects
 * page orientation and straightens skewed TIFF pages. Both OCR entry points copy their input into
 * a byte array, load it as a Pix image and pass it to the private word-extraction routine. That
 * routine walks the result iterator from blocks down to symbols and builds words with a character,
 * confidence, font and position for each letter. The orientation and deskew methods log any
 * exception and return sentinel values instead of throwing, and deskewing overwrites the caller's
 * stream in place.
 */
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Ocr.Recognition;
using Tesseract;
using System.Drawing;

namespace PriraTor.WebApps.Ocr.Tesseract;

public class Engine : IEngine, IDisposable
{
    private readonly ILogger _logger;
    /// <summary>
    /// Created once in the constructor, shared by every method, and released only through Dispose.
    /// </summary>
    private readonly TesseractEngine _engine;

    public Engine(string dataPath, ILogger logger)
    {
        _logger = logger;
        var data_directory_path = dataPath;

        _logger.LogInformation("Initialising TesseractEngine: DataDirectory=" + data_directory_path);

        // Loads the English ("eng") trained data from the given directory in the default engine
        // mode.
        _engine = new TesseractEngine(data_directory_path, "eng", EngineMode.Default);
    }

    public List<RecognitionWord> OcrTiffPage(MemoryStream tiff_page_stream)
    {
        // set image data to recognise text on
        _logger.LogInformation("Loading TIFF memory stream as Pix");

        // MemoryStream.ToArray copies the whole buffer whatever the stream's current Position is,
        // so the caller need not rewind it first.
        return ocrImage(Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()));
    }

    public async Task<List<RecognitionWord>> OcrImageAsync(Stream image_stream)
    {
        using var buffer = new MemoryStream();
        // Copies from the stream's current position to its end, so only those bytes are decoded.
        await image_stream.CopyToAsync(buffer).ConfigureAwait(false);

        _logger.LogInformation("Loading image stream as Pix");

        return ocrImage(Pix.LoadFromMemory(buffer.ToArray()));
    }

    private List<RecognitionWord> ocrImage(Pix image)
    {
        var recognition_words = new List<RecognitionWord>();

        // This using disposes the Pix passed in once recognition ends, so callers hand over
        // ownership and must not use it afterwards.
        using (Pix img = image)
        {
            _logger.LogInformation($"Recognising text on image: Width={img.Width} Height={img.Height}");

            using (var page = _engine.Process(img, PageSegMode.Auto))
            {
                using (var iterator = page.GetIterator())
                {
                    _logger.LogDebug("Enumerating page results");

                    // Each inner do/while advances with Next(parent, child), which returns false
                    // when the parent element ends, so control falls back to the enclosing loop.
                    // The outermost Next(Block) ends the page. Every body runs once before its
                    // condition is tested.
                    iterator.Begin();
                    do
                    {
                        _logger.LogTrace("Begin Block");

                        do
                        {
                            _logger.LogTrace("Begin Paragraph");

                            do
                            {
                                _logger.LogTrace("Begin TextLine");

                                do
                                {
                                    // A word whose first symbol is blank is skipped completely,
                                    // and the line loop moves on to the next word.
                                    if (!String.IsNullOrWhiteSpace(iterator.GetText(PageIteratorLevel.Symbol)))
                                    {
                                        _logger.LogTrace("Begin Word");

                                        var word = new RecognitionWord();
                                        // Next(Word, Symbol) returns false after the word's last
                                        // symbol, which closes this word.
                                        do
                                        {
                                            _logger.LogTrace("Begin Symbol");


                                            var letter_ref = new RecognitionLetter();
                                            word.Letters.Add(letter_ref);
                                            // Only the first character of the symbol text is kept.
                                            letter_ref.Character = iterator.GetText(PageIteratorLevel.Symbol)[0];
                                            // Convert.ToInt32 rounds half to even, so a confidence
                                            // of 87.5 becomes 88 and 86.5 becomes 86.
                                            letter_ref.Confidence = Convert.ToInt32(iterator.GetConfidence(PageIteratorLevel.Symbol));

                                            // Font attributes are read at word level, so every
                                            // letter in a word gets the same bold, italic, family
                                            // and size.
                                            var font_attribute = iterator.GetWordFontAttributes();
                                            letter_ref.FontBold = font_attribute.FontInfo.IsBold;
                                            letter_ref.FontFamily = SanitiseFontName(font_attribute.FontInfo.Name);
                                            letter_ref.FontItalic = font_attribute.FontInfo.IsItalic;
                                            letter_ref.FontSize = font_attribute.PointSize;

                                            if (iterator.TryGetBoundingBox(PageIteratorLevel.Symbol, out var rect))
                                            {
                                                // The corner X1,Y1 becomes the rectangle's left and
                                                // top. If no box is available, Area keeps its
                                                // default value.
                                                letter_ref.Area = new System.Drawing.Rectangle(rect.X1, rect.Y1, rect.Width, rect.Height);
                                            }
                                            if (iterator.TryGetBaseline(PageIteratorLevel.Symbol, out var baseline))
                                            {
                                                // Only the Y coordinate of the baseline's start
                                                // point is stored.
                                                letter_ref.BaseLine = baseline.Y1;
                                            }
                                        } while (iterator.Next(PageIteratorLevel.Word, PageIteratorLevel.Symbol));
                                        // Words whose combined Text is blank are dropped from the
                                        // result.
                                        if (!String.IsNullOrWhiteSpace(word.Text))
                                        {
                                            recognition_words.Add(word);
                                        }
                                    }
                                } while (iterator.Next(PageIteratorLevel.TextLine, PageIteratorLevel.Word));
                            } while (iterator.Next(PageIteratorLevel.Para, PageIteratorLevel.TextLine));
                        } while (iterator.Next(PageIteratorLevel.Block, PageIteratorLevel.Para));
                    } while (iterator.Next(PageIteratorLevel.Block));
                }
            }
        }

        _logger.LogInformation($"OCR found {recognition_words.Count} words");

        return recognition_words;
    }

    /// <summary>
    /// Removes known style suffixes, ignoring case, and repeats full passes until a pass removes
    /// nothing, then turns underscores into spaces. For example, "Arial_Bold_Italic" loses
    /// "_Italic" in the first pass and "_Bold" in the second, giving "Arial". "Times_New_Roman"
    /// becomes "Times New Roman".
    /// </summary>
    private static string SanitiseFontName(string font_name)
    {
        bool suffix_removed;
        do
        {
            suffix_removed = false;
            foreach (var suffix in FONT_SUFFIXES)
            {
                if (font_name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    font_name = font_name.Substring(0, font_name.Length - suffix.Length);
                    suffix_removed = true;
                }
            }
        } while (suffix_removed);
        // The replacement comes after stripping because every suffix starts with an underscore and
        // would no longer match afterwards.
        return font_name.Replace("_", " ");
    }

    /// <summary>
    /// What suffixes does Tesseract apply to font names? This is used to tidy up
    /// the font names and normalise them, as Tesseract can return some unusual results
    /// </summary>
    private static readonly string[] FONT_SUFFIXES = new[] 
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

    /// <summary>
    /// Runs full page processing, then asks the page for its best orientation and that estimate's
    /// confidence.
    /// </summary>
    public (int, float) DeterminePageRotation(MemoryStream tiff_page_stream)
    {
        try
        {
            _logger.LogInformation("Loading TIFF memory stream as Pix");

            using (var img = Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()))
            {
                _logger.LogInformation($"Processing image: Width={img.Width} Height={img.Height}");

                using (var page = _engine.Process(img, PageSegMode.Auto))
                {
                    _logger.LogInformation("Detecting best orientation");
                    page.DetectBestOrientation(out var rotation, out var rotationConfidence);

                    return (rotation, rotationConfidence);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
            // A confidence of -1 marks failure and sets it apart from a real result of no
            // rotation.
            return (0, -1f);
        }
    }

    /// <summary>
    /// On success, replaces the stream's contents with the deskewed TIFF and returns the skew
    /// angle, its confidence and the new image size.
    /// </summary>
    public (float Angle, float Confidence, Size NewImageSize) DeskewTiffImage(MemoryStream tiff_page_stream)
    {
        try
        {
            _logger.LogDebug("Loading TIFF memory stream as Pix");

            using (var original = Pix.LoadTiffFromMemory(tiff_page_stream.ToArray()))
            {
                _logger.LogInformation($"Deskewing image: Width={original.Width} Height={original.Height}");
                // Deskew returns a separate image; the finally block disposes it, and the using
                // block disposes the original.
                var skewedNormalized = original.Deskew(out Scew scew);

                try
                {
                    // save the deskewed image to a temp file
                    var tempFileName = Path.GetTempFileName();

                    // 1-bit images are saved with CCITT Group 4 compression and deeper images with
                    // LZW.
                    var imageFormat = original.Depth == 1 ? ImageFormat.TiffG4 : ImageFormat.TiffLzw;
                    skewedNormalized.Save(tempFileName, imageFormat);

                    // DeleteOnClose removes the temporary file once this stream is closed, so no
                    // file is left behind on success.
                    using (var fileStream = new FileStream(tempFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose))
                    {
                        // replace the MemoryStream object payload with the created file
                        tiff_page_stream.SetLength(0);
                        fileStream.CopyTo(tiff_page_stream);
                        // Truncating first stops bytes from a longer old payload from trailing the
                        // new image. Rewinding lets the caller read the new image from the start.
                        tiff_page_stream.Position = 0;
                    }

                    // return the new image dimensions to the caller
                    var restore_size = new Size(skewedNormalized.Width, skewedNormalized.Height);

                    // return the deskew results to the caller
                    return (scew.Angle, scew.Confidence, restore_size);
                }
                finally
                {
                    skewedNormalized?.Dispose();
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
            // Failure returns a zero angle, a confidence of -1 and an empty size.
            return (0, -1f, Size.Empty);
        }
    }

    #region IDisposable & Co.

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// The engine is released only when disposing is true, and only if it is not already disposed.
    /// The flag is set either way, so repeated calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            if (disposing && !_engine.IsDisposed)
            {
                _engine.Dispose();
            }

            IsDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }
    #endregion
}
