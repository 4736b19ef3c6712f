/*
 * Pairs a word with its measured width and the width of a space in the same resolved font, as
 * taken by the page text writer.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    using System.Diagnostics;

    [DebuggerDisplay("{Word.Text}, Width: {Width}")]
    public class PdfWordMeasurements
    {
        public PdfWordMeasurements(PdfWord word, double width, double width_of_space)
        {
            Word = word;
            Width = width;
            WidthOfSpace = width_of_space;
        }

        public PdfWord Word { get; }

        public double Width { get; }

        public double WidthOfSpace { get; }
    }
}
