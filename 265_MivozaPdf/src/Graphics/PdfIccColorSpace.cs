// Missing from the shipped part: written for the build from its callers. An ICCBased color space
// [/ICCBased stream]: colors are shown through the alternate space (/Alternate, else the device
// space for /N components); the profile itself is kept as it is.
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public partial class PdfIccColorSpace : PdfColorSpace
    {
        private PdfColorSpace alternate;

        internal PdfIccColorSpace(PdfCosArray array)
            : base(array)
        {
            type = PdfColorSpaceType.IccBased;
            var profile = array.Length > 1 ? array[1] as PdfCosDictionary : null;
            int n = profile?.GetIntValOrDefault(PdfNames.N, 3) ?? 3;
            PdfCosObject alt = profile?[PdfNames.Alternate];
            alternate = alt != null ? CreateFromCosColorSpace(alt) : n == 1 ? new PdfGrayColorSpace() : n == 4 ? new PdfCmykColorSpace() : new PdfRgbColorSpace();
        }

        internal PdfCosArray CosArray => CosColorSpace as PdfCosArray;

        /// <summary>A new [/ICCBased stream] space; its profile is set through IccProfile.</summary>
        public PdfIccColorSpace()
            : this(new PdfCosArray(PdfNames.ICCBased, new PdfCosStream()))
        {
        }

        /// <summary>
        /// The ICC profile's bytes. Setting it stores them in the profile stream with /N from the
        /// profile header's color space (GRAY 1, RGB 3, CMYK 4).
        /// </summary>
        internal byte[] IccProfile
        {
            get => (CosArray[1] as PdfCosStream)?.Stream;
            set
            {
                var stream = (PdfCosStream)CosArray[1];
                stream.Stream = value;
                string space = value != null && value.Length >= 20 ? System.Text.Encoding.ASCII.GetString(value, 16, 4) : "RGB ";
                int n = space == "GRAY" ? 1 : space == "CMYK" ? 4 : 3;
                stream[PdfNames.N] = new PdfCosNumber(n);
                alternate = n == 1 ? new PdfGrayColorSpace() : n == 4 ? new PdfCmykColorSpace() : new PdfRgbColorSpace();
            }
        }

        public PdfColorSpace AlternateColorSpace => alternate;

        public override int ColorComponentCount => alternate.ColorComponentCount;

        internal override PdfColorSpaceType NavigateWindow => alternate.NavigateWindow;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset) => alternate.ConvertToRgb(color, colorOffset, rgb, rgbOffset);

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset) =>
            alternate.UncheckTreeNode(color, colorOffset, deviceColor, deviceColorOffset);

        internal override PdfColor CreateColor(double[] components) => alternate.CreateColor(components);
    }
}
