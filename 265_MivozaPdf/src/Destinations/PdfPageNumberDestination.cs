// Missing from the shipped part: written for the build from its callers. A destination given by
// a page number (used for pages of another document).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    public class PdfPageNumberDestination : PdfDestination
    {
        private readonly PdfCosArray array;

        public PdfPageNumberDestination()
        {
            array = new PdfCosArray();
            array.Add(new PdfCosNumber(0));
            array.Add(Mivoza.Pdf.Core.PdfNames.Fit);
        }

        internal PdfPageNumberDestination(PdfCosArray destination)
        {
            array = destination ?? new PdfCosArray();
        }

        public override PdfDestinationType Type => PdfDestinationType.PageNumberDestination;

        /// <summary>The zero-based page number.</summary>
        public int PageNumber
        {
            get => array.Length > 0 && array[0] is PdfCosNumber n ? (int)n.Value : 0;
            set
            {
                if (array.Length > 0)
                    array.SetElement(0, new PdfCosNumber(value), true);
                else
                    array.Add(new PdfCosNumber(value));
            }
        }

        internal override PdfCosArray DestinationArray => array;
    }
}
