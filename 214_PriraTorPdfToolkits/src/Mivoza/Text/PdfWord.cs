/*
 * Holds one word's text, position, expected width, font and baseline. Values are set only through
 * the constructor and the Clone methods, which copy the word shallowly and change one value,
 * leaving the original as it was.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    using System.Diagnostics;
    using PriraTor.Pdf.Text;

    [DebuggerDisplay("({X}, {Y}) {Text}, ExpectedWidth: {ExpectedWidth}")]
    public class PdfWord
    {
        public PdfWord(string text, double x, double y, double expected_width, PdfFont font, double baseline)
        {
            Text = text;
            X = x;
            Y = y;
            Font = font;
            ExpectedWidth = expected_width;
            Baseline = baseline;
        }

        public string Text { get; private set; }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double ExpectedWidth { get; private set; }

        public PdfFont Font { get; private set; }

        public double Baseline { get; private set; }

        public PdfWord CloneWithUpdatedText(string value)
        {
            PdfWord clone = Clone();
            clone.Text = value;
            return clone;
        }

        /// <summary>
        /// Builds a new font from the given font's name, bold and italic, with its size taken from
        /// font_size only. For example, 12pt Courier with 9 gives 9pt Courier.
        /// </summary>
        public PdfWord CloneWithUpdatedFont(PdfFont font, double font_size)
        {
            PdfWord clone = Clone();
            clone.Font = new PdfFont(){ Name = font.Name, Bold = font.Bold, Italic = font.Italic, Size = font_size  };
            return clone;
        }

        /// <summary>
        /// Shallow copy: the clone shares the Font reference until one of the CloneWith methods
        /// assigns a new one.
        /// </summary>
        public PdfWord Clone()
        {
            return MemberwiseClone() as PdfWord;
        }
    }
}
