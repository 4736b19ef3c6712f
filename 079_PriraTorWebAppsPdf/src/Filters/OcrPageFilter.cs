/*
 * Adds a text layer to a page from OCR results. The page raster is rendered to grayscale, written
 * uncompressed as PNG into memory and handed to the OCR engine. Any invisible text already on the
 * page is then stripped before the recognised words are drawn. Words are sorted into lines and
 * each is placed in its bounding box, converted from pixels to points using the configured
 * resolution. Each word's font is one of three standard faces and its size is either taken from
 * OCR or fitted to the box. Normal output uses a brush built from null; debug mode draws red text
 * and outlines instead.
 */
using System.Drawing;

using ImageMagick;
using ImageMagick.Formats;

using PriraTor.WebApps.Ocr;
using PriraTor.WebApps.Ocr.Recognition;

using Microsoft.Extensions.Logging;

using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace PriraTor.WebApps.Pdf.Filters;

public sealed class OcrPageFilter : IPageFilter
{
    private readonly ILogger _logger;
    private readonly OcrPageOptions _options;
    private readonly IEngine _ocrEngine;
    /// <summary>
    /// Fonts come from this cache, and their Size is overwritten on every lookup, so each word's
    /// size is set right before that word is drawn.
    /// </summary>
    private readonly StandardFontFaceCache _fontFaceCache = new StandardFontFaceCache();

    public OcrPageFilter(
        OcrPageOptions options,
        IEngineFactory engineFactory,
        ILogger logger)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _logger = logger;
        _ocrEngine = engineFactory.Create();
    }

    public async Task ExecuteAsync(PageFilterContext pageContext)
    {
        _logger.LogInformation("Recognising text on page #{PageNumber}", pageContext.Number);

        List<RecognitionWord> recognitionWords;
        using (var imageStream = new MemoryStream())
        {
            using (var magickImage = pageContext.PageRaster.RenderToGrayscaleImage())
            {
                // Bit depth and colour type are copied from the grayscale image and compression is
                // turned off, so the PNG keeps the rendered pixels as they are.
                magickImage.Write(imageStream, new PngWriteDefines()
                {
                    BitDepth = magickImage.Depth,
                    ColorType = magickImage.ColorType,
                    CompressionLevel = 0,
                });
            }

            // Writing left the stream at its end; rewinding lets the OCR engine read the image
            // from the first byte.
            imageStream.Position = 0;
            recognitionWords = await _ocrEngine
                .OcrImageAsync(imageStream)
                .ConfigureAwait(false);
        }

        _logger.LogTrace("Removing hidden text layer");
        // Removal must come before the new words are drawn so that any previous invisible text is
        // not left alongside the fresh OCR layer.
        removeHiddenTextLayer(pageContext.Page);

        _logger.LogInformation("Writing OCR recognition words to page #{PageNumber}", pageContext.Number);
        writeOcrText(pageContext.Page, recognitionWords);
    }

    private void removeHiddenTextLayer(PdfPage page)
    {
        var transformer = new Mivoza.Pdf.Transforms.PdfPageTransformer(page);

        transformer.ApplyTransform(new Transforms.RemoveInvisibleTextPageTransform());
    }

    private void writeOcrText(PdfPage page, List<RecognitionWord> recognitionWords)
    {
        var graphics = page.Graphics;

        var lines = RecognitionWordSorter.SortWords(recognitionWords);

        foreach (var line in lines)
        {
            foreach (var word in line.Words)
            {
                var font = getFontByNameOrDefault(word);

                // Horizontal values use the width resolution and vertical values the height
                // resolution; the int casts drop any fractional pixel before conversion.
                var wordLeft = UnitConverter.ConvertPixelsToPoints(
                    (int)word.BoundingBox.UpperLeft.X, _options.RasterResolution.Width);
                var wordTop = UnitConverter.ConvertPixelsToPoints(
                    (int)word.BoundingBox.UpperLeft.Y, _options.RasterResolution.Height);

                var wordWidth = UnitConverter.ConvertPixelsToPoints(
                    (int)word.BoundingBox.Width, _options.RasterResolution.Width);
                var wordHeight = UnitConverter.ConvertPixelsToPoints(
                    (int)word.BoundingBox.Height, _options.RasterResolution.Height);

                // Round word orientation to nearest 90 degrees
                var wordOrientation = getWordOrientation(word);

                // The word is centred in its box both ways and rotated by the same angle used for
                // the debug rectangle.
                var stringLayoutOptions = new PdfStringLayoutOptions
                {
                    X = wordLeft,
                    Y = wordTop,
                    Width = wordWidth,
                    Height = wordHeight,
                    HorizontalAlign = PdfStringHorizontalAlign.Center,
                    VerticalAlign = PdfStringVerticalAlign.Middle,
                    Rotation = wordOrientation
                };

                if (_options.OcrDebugMode)
                {
                    var stringAppearanceOptions = new PdfStringAppearanceOptions
                    {
                        Font = font,
                        Brush = new PdfBrush
                        {
                            Color = new PdfRgbColor(255, 0, 0)
                        }
                    };
                    graphics.DrawString(word.Text, stringAppearanceOptions, stringLayoutOptions);

                    var pen = new PdfPen();
                    pen.Width = 0.1;
                    pen.Color = new PdfRgbColor(255, 0, 0);
                    graphics.DrawRectangle(pen, wordLeft, wordTop, wordWidth, wordHeight, wordOrientation);
                }
                else
                {
                    // Unlike the red debug brush, this one is built from null and no outline is
                    // drawn, so only the text layer is added.
                    var stringAppearanceOptions = new PdfStringAppearanceOptions
                    {
                        Font = font,
                        Brush = new PdfBrush(null)
                    };
                    graphics.DrawString(word.Text, stringAppearanceOptions, stringLayoutOptions);
                }
            }
        }

        // Called once, after every word on the page has been drawn, so it must stay outside both
        // loops.
        graphics.CompressAndClose();
    }

    private static int getWordOrientation(RecognitionWord word)
    {
        // The closest 90-degree angle to the baseline is negated before normalising, so the
        // drawing rotation runs the opposite way to the baseline angle.
        return (int)RotationUtil.PositiveNormalise(-RotationUtil.GetClosest90DegreeAngle(word.BaselineAngle));
    }

    private PdfStandardFont getFontByNameOrDefault(RecognitionWord word)
    {
        // Determine font face (Sans/Serif/Mono)
        var standardFontFaceDefinition = new StandardFontFaceInfo(
            getStandardFontFaceFromFamily(word.FontFamily),
            word.FontBold,
            word.FontItalic);
        var font = _fontFaceCache.GetOrCreate(standardFontFaceDefinition);
        // 6.0 is the starting point for the fitting loop below; a word with a known font size
        // replaces it.
        font.Size = 6.0;

        if (!word.FontSize.HasValue)
        {
            var dynamicFontSizing = true;
            PdfSize? measuredWordSize = null;
            var expectedWordWidth = UnitConverter.ConvertPixelsToPoints((int)word.BoundingBox.Width, _options.RasterResolution.Width);
            var expectedWordHeight = UnitConverter.ConvertPixelsToPoints((int)word.BoundingBox.Height, _options.RasterResolution.Height);
            var expectedWordHeightAcceptableError = 0.8;
            // Grows the font by 0.1 while the measured width is below the box width and 80% of the
            // measured height is below the box height; the first size that breaks either limit
            // ends the loop.
            while (dynamicFontSizing)
            {
                measuredWordSize = PdfTextEngine.MeasureString(word.Text, font);
                if (measuredWordSize.Width < expectedWordWidth &&
                    measuredWordSize.Height * expectedWordHeightAcceptableError < expectedWordHeight)
                {
                    font.Size += 0.1;
                }
                else
                {
                    dynamicFontSizing = false;
                }
            }

            // Unwind one step successfully sized
            if (measuredWordSize.Width != expectedWordWidth ||
                measuredWordSize.Height * expectedWordHeightAcceptableError != expectedWordHeight)
            {
                // Unless the last measurement matched the box exactly, one 0.1 step is removed. A
                // box with zero width stops the loop at once, so the size drops from 6.0 to 5.9.
                font.Size -= 0.1;
            }
        }
        else
        {
            // The OCR font size is in pixels, so it is converted with the vertical resolution like
            // the word height.
            var wordHeight = UnitConverter.ConvertPixelsToPoints(
                    (int)word.FontSize.Value, _options.RasterResolution.Height);
            font.Size = wordHeight;
        }

        return font;
    }

    private static PdfStandardFontFace getStandardFontFaceFromFamily(string fontFamily)
    {
        // Lists are checked in order serif, sans-serif, monospace, ignoring case; the first match
        // wins, and an unknown family falls back to Helvetica.
        if (FontTypefaces.Serif.Contains(fontFamily, StringComparer.InvariantCultureIgnoreCase))
        {
            return PdfStandardFontFace.TimesRoman;
        }

        if (FontTypefaces.SansSerif.Contains(fontFamily, StringComparer.InvariantCultureIgnoreCase))
        {
            return PdfStandardFontFace.Helvetica;
        }

        if (FontTypefaces.Monospace.Contains(fontFamily, StringComparer.InvariantCultureIgnoreCase))
        {
            return PdfStandardFontFace.Courier;
        }

        return PdfStandardFontFace.Helvetica;
    }
}
