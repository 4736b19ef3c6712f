// Missing from the shipped part: written for the build from its callers. A destination known by
// name; the name tree maps it to its page destination.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    public class PdfNamedDestination : PdfDestination
    {
        public PdfNamedDestination()
        {
        }

        public PdfNamedDestination(string name, PdfDestination destination)
        {
            Name = name;
            Destination = destination;
        }

        public override PdfDestinationType Type => PdfDestinationType.NamedDestination;

        public string Name { get; set; }

        /// <summary>The destination the name stands for.</summary>
        public PdfDestination Destination { get; set; }

        /// <summary>The name as written in an action's /D.</summary>
        internal PdfCosObject DeployDatabase { get => new PdfCosString(Name ?? string.Empty); set => Name = value is PdfCosString s ? s.Value : (value as PdfCosName)?.Value?.TrimStart('/'); }

        internal override PdfCosArray DestinationArray => Destination?.DestinationArray;
    }
}
