// Missing from the shipped part: written for the build from its callers. A Separation color
// space [/Separation name alternateSpace tintTransform]: one tint, shown through the alternate
// space by the tint transform function.
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.PdfFunctions;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// The space is kept as a Cos array, and the two fields mirror entries 2 and 3 of it; every
    /// setter calls Rebuild, which clears the array and writes it again from these fields.
    /// </summary>
    public class PdfSeparationColorSpace : PdfColorSpace
    {
        private PdfColorSpace alternate;
        /// <summary>
        /// Null means no function: TintToAlternate then copies the tint into every component of the
        /// alternate space.
        /// </summary>
        private PdfFunction tintTransform;

        public PdfSeparationColorSpace()
            : base(new PdfCosArray())
        {
            type = PdfColorSpaceType.Separation;
            alternate = new PdfCmykColorSpace();
            // The array starts empty, so Rebuild must run here to give a new space the colorant
            // All, the CMYK alternate and no function.
            Rebuild("All");
        }

        internal PdfSeparationColorSpace(PdfCosArray array)
            : base(array)
        {
            type = PdfColorSpaceType.Separation;
            // An array with fewer than three entries falls back to CMYK, the same default as the
            // public constructor.
            alternate = array.Length > 2 ? CreateFromCosColorSpace(array[2]) : new PdfCmykColorSpace();
            // The function is read only when entry 3 is a PdfCosDictionary; otherwise
            // tintTransform stays null.
            if (array.Length > 3 && array[3] is PdfCosDictionary function)
                tintTransform = PdfFunction.CreateFromCosFunction(function);
        }

        private PdfCosArray Array => CosColorSpace as PdfCosArray;

        public string Colorant
        {
            // Drops the first character of entry 1, the slash, so "/Gold" reads as "Gold"; gives
            // null when entry 1 is missing or is not a name.
            get => Array.Length > 1 ? (Array[1] as PdfCosName)?.Value.Substring(1) : null;
            // A null value is written as All by Rebuild.
            set => Rebuild(value);
        }

        public PdfColorSpace AlternateColorSpace
        {
            get => alternate;
            set
            {
                // A null value becomes CMYK, so the conversions never call through a null
                // alternate. Colorant is read as the argument before Rebuild clears the array,
                // which keeps the current name.
                alternate = value ?? new PdfCmykColorSpace();
                Rebuild(Colorant);
            }
        }

        public PdfFunction TintTransform
        {
            get => tintTransform;
            set
            {
                tintTransform = value;
                Rebuild(Colorant);
            }
        }

        private void Rebuild(string colorant)
        {
            // The order of entries is fixed: /Separation, the colorant name, the alternate, then
            // the optional function, matching the indexes that the file constructor and Colorant
            // read.
            PdfCosArray array = Array;
            array.Clear();
            array.Add(PdfNames.Separation);
            // The first character of the escaped name is replaced by a single slash before it
            // becomes a PdfCosName.
            array.Add(new PdfCosName("/" + Mivoza.Pdf.NETStandard.FormInvoker.EscapeName(colorant ?? "All", false).Substring(1)));
            // Uses the alternate's own Cos object where it has one, and its name otherwise.
            array.Add(alternate.CosColorSpace ?? new PdfCosName(alternate.Name));
            if (tintTransform != null)
                array.Add(tintTransform.CosDictionary);
        }

        public override int ColorComponentCount => 1;

        internal override PdfColorSpaceType NavigateWindow => alternate?.NavigateWindow ?? PdfColorSpaceType.Cmyk;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // The one tint is expanded into the alternate's components, and the alternate writes
            // the RGB bytes at rgbOffset.
            double[] alternateComponents = TintToAlternate(color[colorOffset]);
            alternate.ConvertToRgb(alternateComponents, 0, rgb, rgbOffset);
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            double[] alternateComponents = TintToAlternate(color[colorOffset]);
            alternate.UncheckTreeNode(alternateComponents, 0, deviceColor, deviceColorOffset);
        }

        private double[] TintToAlternate(double tint)
        {
            if (tintTransform != null)
                return tintTransform.Calculate(new[] { tint });
            // For example, a tint of 0.3 over CMYK gives (0.3, 0.3, 0.3, 0.3).
            var result = new double[alternate.ColorComponentCount];
            for (int i = 0; i < result.Length; i++)
                result[i] = tint;
            return result;
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Only the first component is used, as the tint.
            return new PdfSeparationColor(this) { Tint = components[0] };
        }
    }
}
