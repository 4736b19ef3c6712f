/*
 * Converts the pixel positions of OCR-recognised words into PDF points. A pixel value divided by
 * the image DPI gives inches, which UnitConverter.InchesToPoints turns into points with 72, so a
 * Left of 600 at 300 dpi is 2 inches, or 144 points. Horizontal values use the horizontal DPI,
 * vertical values use the vertical DPI, and Y is taken from Top as measured in the image.
 */
using PriraTor.Pdf;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Pdf
{
    public class PdfWordPositionFromImageOcr : IPdfWordPositionTranslator
    {
        private readonly double _horizontalDpi;
        private readonly double _verticalDpi;

        public PdfWordPositionFromImageOcr(double horizontal_dpi, double vertical_dpi)
        {
            _horizontalDpi = horizontal_dpi;
            _verticalDpi = vertical_dpi;
        }


        public PdfPoint TranslatePosition(RecognitionWord word)
        {
            return new PdfPoint
            {
                X = UnitConverter.InchesToPoints(Convert.ToDouble(word.Left) / _horizontalDpi, 72),
                Y = UnitConverter.InchesToPoints(Convert.ToDouble(word.Top ) / _verticalDpi, 72)
            };
        }

        public double TranslateBaseline(RecognitionWord word)
        {
            return UnitConverter.InchesToPoints(Convert.ToDouble(word.BaseLine) / _verticalDpi, 72);
        }

        public double TranslateWidth(RecognitionWord word)
        {
            return UnitConverter.InchesToPoints(word.Width / _horizontalDpi, 72);
        }
    }
}
