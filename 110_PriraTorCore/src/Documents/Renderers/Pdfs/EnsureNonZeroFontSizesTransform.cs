    /*
     * Gives each recognised word that has letters but no positive font size a size worked out from
     * its pixel height and the vertical DPI. All other words stay as they are, and the list keeps
     * its order and count.
     */
    using PriraTor.Pdf;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class EnsureNonZeroFontSizesTransform
{
    private readonly ILogger _logger;
    private readonly double _verticalDpi;

    public EnsureNonZeroFontSizesTransform(ILogger logger, double vertical_dpi)
    {
        _logger = logger;
        _verticalDpi = vertical_dpi;
    }

    public IReadOnlyList<RecognitionWord> Transform(IReadOnlyList<RecognitionWord> words)
        => [.. words.Select(TransformWord)];

    private RecognitionWord TransformWord(RecognitionWord word)
    {
        if (word.Letters.Any() && word.FontSize <= 0)
        {
            _logger.LogTrace("Calculating missing font size for recognition word '{Text}' at {Location}", word.Text, word.Area.Location);

            // Pixel height divided by DPI gives inches, which are then converted at 72 points per
            // inch. For example, 50 px at 300 dpi is about 0.167 in, or 12 pt. Heights small
            // enough to round to zero fall back to 6 pt.
            double scaled_font_size_pts = UnitConverter.InchesToPoints(word.Height / _verticalDpi, 72);
            scaled_font_size_pts = Math.Round(scaled_font_size_pts * 4) / 4.0; // nearest quarter pt
            if (scaled_font_size_pts <= 0)
            {
                scaled_font_size_pts = 6;
            }

            RecognitionWord word_clone = word.DeepClone();
            word_clone.Letters[0].FontSize = scaled_font_size_pts;
            word_clone.ClearCache();

            return word_clone;
        }

        return word;
    }
}
