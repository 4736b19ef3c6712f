// Missing from the shipped part: written for the build from its callers. An extended graphics
// state (ExtGState) with the stroke and fill opacity.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfExtendedGraphicState
    {
        private readonly PdfCosDictionaryContainer dictionary = new PdfCosDictionaryContainer();

        public PdfExtendedGraphicState()
        {
            dictionary[PdfNames.Type] = PdfNames.ExtGState;
        }

        public double StrokeAlpha
        {
            get => dictionary.GetKeyValueAsNumber(PdfNames.CA, 1);
            set => dictionary[PdfNames.CA] = new PdfCosNumber(value);
        }

        public double FillAlpha
        {
            get => dictionary.GetKeyValueAsNumber(PdfNames.ca, 1);
            set => dictionary[PdfNames.ca] = new PdfCosNumber(value);
        }

        /// <summary>The ExtGState dictionary.</summary>
        internal PdfCosDictionaryContainer SortCommand => dictionary;
    }
}
