using System;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza
{
    /// <summary>
    /// Utilities class for converting from <seealso cref="PriraTor.Pdf.PdfStringVerticalAlignment"/> and <seealso cref="PriraTor.Pdf.PdfStringHorizontalAlignment"/>
    /// to Mivoza equivalents.
    /// </summary>
    internal static class StringAlignmentConverter
    {
        /// <summary>
        /// Converts PriraTor vertical alignment to mivoza vertical alignment.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">If the value specified is not a valid vertical alignment.</exception>
        public static PdfStringVerticalAlign Convert(PdfStringVerticalAlignment alignment)
        {
            // Each value maps one to one; any other value, such as an undefined cast integer,
            // throws instead of picking a default.
            return alignment switch
            {
                PdfStringVerticalAlignment.Bottom => PdfStringVerticalAlign.Bottom,
                PdfStringVerticalAlignment.Middle => PdfStringVerticalAlign.Middle,
                PdfStringVerticalAlignment.Top => PdfStringVerticalAlign.Top,
                _ => throw new ArgumentOutOfRangeException($"String vertical alignment '{alignment}' is not supported")
            };
        }

        /// <summary>
        /// Converts PriraTor horizontal alignment to mivoza horizontal alignment.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">If the value specified is not a valid horizontal alignment.</exception>
        public static PdfStringHorizontalAlign Convert(PdfStringHorizontalAlignment alignment)
        {
            // Justify is passed through as is; a new enum member added later throws here until it
            // is given a mapping.
            return alignment switch
            {
                PdfStringHorizontalAlignment.Left => PdfStringHorizontalAlign.Left,
                PdfStringHorizontalAlignment.Center => PdfStringHorizontalAlign.Center,
                PdfStringHorizontalAlignment.Justify => PdfStringHorizontalAlign.Justify,
                PdfStringHorizontalAlignment.Right => PdfStringHorizontalAlign.Right,
                _ => throw new ArgumentOutOfRangeException($"String horizontal alignment '{alignment}' is not supported")
            };
        }
    }
}
