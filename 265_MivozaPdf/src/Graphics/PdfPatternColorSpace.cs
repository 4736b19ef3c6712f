using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a pattern color space.
    /// </summary>
    public class PdfPatternColorSpace : PdfColorSpace
    {
        /// <summary>
        /// This field is set only by the public constructor. When the color space wraps an existing
        /// array, Pattern stays null.
        /// </summary>
        private PdfPattern pattern;

        /// <summary>
        /// Initializes a new instance of PdfPatternColorSpace that is associated with specified PdfPattern.
        /// </summary>
        /// <param name="pattern">Associated pattern.</param>
        public PdfPatternColorSpace(PdfPattern pattern) : base(new PdfCosArray())
        {
            // The pattern is stored as given, without a null check.
            this.pattern = pattern;

            this.type = PdfColorSpaceType.Pattern;

            // SCN and scn are the PDF operators that can set a pattern as the stroke or fill
            // color. Operators that accept only numeric components cannot name a pattern.
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";

            // This builds the array [/Pattern /DeviceRGB]. The second entry names the underlying
            // color space that goes with the pattern. The entries must be added in this order,
            // because Pattern is read as the family name first.
            CosArray.Add(PdfNames.Pattern);
            CosArray.Add(PdfNames.DeviceRGB);
        }

        /// <summary>
        /// This constructor wraps an existing array and adds no entries to it, so the array's
        /// contents are whatever the caller passes in.
        /// </summary>
        internal PdfPatternColorSpace(PdfCosArray array) : base(array)
        {
            this.type = PdfColorSpaceType.Pattern;

            this.strokeOperator = "SCN";
            this.fillOperator = "scn";

        }

        /// <summary>
        /// This property is null if the underlying object is not a PdfCosArray, and the public
        /// constructor would then fail on Add.
        /// </summary>
        internal PdfCosArray CosArray => this.CosColorSpace as PdfCosArray;

        /// <summary>
        /// Pattern associated with this PdfPatternColorSpace.
        /// </summary>
        public PdfPattern Pattern => this.pattern;

        /// <summary>
        /// The values are ignored, because a pattern color has no numeric components. Each call
        /// returns a new color bound to this color space.
        /// </summary>
        internal override PdfColor CreateColor(double[] values)
        {
            return new PdfPatternColor(this);
        }
    }
}
