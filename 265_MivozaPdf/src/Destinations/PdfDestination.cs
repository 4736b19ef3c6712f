// Missing from the shipped part: written for the build from its callers. The base of the
// destinations: a page with a view (PdfPageDirectDestination), a page number in another file
// (PdfPageNumberDestination) or a name (PdfNamedDestination).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    public abstract class PdfDestination
    {
        public abstract PdfDestinationType Type { get; }

        /// <summary>The destination array ([page /XYZ left top zoom] and the like).</summary>
        internal abstract PdfCosArray DestinationArray { get; }
    }
}
