using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a pattern color.
    /// </summary>
    public class PdfPatternColor : PdfColor
    {
        /// <summary>
        /// Initializes a new instance of PdfPatternColor.
        /// </summary>
        /// <param name="colorSpace">Pattern color space.</param>
        public PdfPatternColor(PdfPatternColorSpace colorSpace) : base(colorSpace)
        {
        }

        /// <summary>
        /// Determines if is equal to another PdfPatternColor object.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>Flag that indicates if is equal to another PdfPatternColor object.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a PdfPatternColor, including null, fails this cast and
            // compares as unequal.
            PdfPatternColor color = obj as PdfPatternColor;

            if (color == null)
            {
                return false;
            }

            // Equality depends only on the color space, compared with the != operator of its type.
            // A pattern color carries no component values, so nothing else is compared.
            if (this.ColorSpace != color.ColorSpace)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes the hash code for this PdfPatternColor object.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // The base implementation supplies the hash, so the hash is not derived from the color
            // space compared in Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// A pattern color writes no component values into the buffer and reports 0 components
        /// written. The offset and the array are left untouched.
        /// </summary>
        internal override int WriteComponents(double[] values, int offset)
        {
            // Returning 0 tells the caller that no slots of values were consumed.
            return 0;
        }

        /// <summary>
        /// Returns a copy of this PdfColor instance.
        /// </summary>
        /// <returns>Copy of this PdfColor instance.</returns>
        public override PdfColor Copy()
        {
            // The copy shares the same color space instance, so it compares equal to this color
            // under Equals. The cast yields null if the stored color space is not a
            // PdfPatternColorSpace.
            return new PdfPatternColor(this.ColorSpace as PdfPatternColorSpace);
        }
    }
}
