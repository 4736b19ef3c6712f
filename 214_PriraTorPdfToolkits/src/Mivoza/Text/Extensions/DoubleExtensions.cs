// Missing from the shipped part: PdfPageTextWriter imports an "Extensions" namespace that is not
// among the parts; the one member it uses is written here.
namespace PriraTor.Pdf.Toolkits.Mivoza.Text.Extensions
{
    internal static class DoubleExtensions
    {
        /// <summary>The value limited to the range [min, max] (max wins when min is larger).</summary>
        internal static double Clamp(this double value, double min, double max) => value < min ? min : (value > max ? max : value);
    }
}
