// Missing from the shipped part: written for the build from its callers. A DeviceN color space
// [/DeviceN names alternateSpace tintTransform attributes]: several colorants shown through the
// alternate space by the tint transform.
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Maps several colorants to the alternate space and hands every conversion to that alternate.
    /// Both conversion methods first build the alternate's components with ToAlternate.
    /// </summary>
    public class PdfDeviceNColorSpace : PdfColorSpace
    {
        private readonly PdfColorSpace alternate;
        private readonly PdfFunction tintTransform;

        /// <summary>
        /// Reads the array by position: names at index 1, alternate at 2 and the tint transform at
        /// 3. A missing or non-array names entry gives an empty collection, and a missing alternate
        /// falls back to CMYK. Index 3 is used only when it is a PdfCosDictionary; otherwise
        /// tintTransform stays null.
        /// </summary>
        internal PdfDeviceNColorSpace(PdfCosArray array)
            : base(array)
        {
            type = PdfColorSpaceType.DeviceN;
            ColorantNames = new PdfDeviceNColorantNameCollection(array.Length > 1 ? array[1] as PdfCosArray ?? new PdfCosArray() : new PdfCosArray());
            alternate = array.Length > 2 ? CreateFromCosColorSpace(array[2]) : new PdfCmykColorSpace();
            if (array.Length > 3 && array[3] is PdfCosDictionary function)
                tintTransform = PdfFunction.CreateFromCosFunction(function);
        }

        public PdfDeviceNColorantNameCollection ColorantNames { get; }

        public PdfColorSpace AlternateColorSpace => alternate;

        /// <summary>
        /// Never below 1, so ToAlternate always has at least one input even with no colorant names.
        /// </summary>
        public override int ColorComponentCount => Math.Max(ColorantNames.Count, 1);

        internal override PdfColorSpaceType NavigateWindow => alternate?.NavigateWindow ?? PdfColorSpaceType.Cmyk;

        /// <summary>
        /// Copies the components from offset into an array of ColorComponentCount; components past
        /// the end of color stay 0. With a tint transform, its output is returned. Without one, the
        /// inputs are copied into an array sized for the alternate, truncated or padded with zeros.
        /// Example: colorants 0.2 and 0.8 with a CMYK alternate and no function give 0.2, 0.8, 0,
        /// 0.
        /// </summary>
        private double[] ToAlternate(double[] color, int offset)
        {
            var input = new double[ColorComponentCount];
            Array.Copy(color, offset, input, 0, Math.Min(input.Length, color.Length - offset));
            if (tintTransform != null)
                return tintTransform.Calculate(input);
            var result = new double[alternate.ColorComponentCount];
            Array.Copy(input, result, Math.Min(input.Length, result.Length));
            return result;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            alternate.ConvertToRgb(ToAlternate(color, colorOffset), 0, rgb, rgbOffset);
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            alternate.UncheckTreeNode(ToAlternate(color, colorOffset), 0, deviceColor, deviceColorOffset);
        }
    }
}
