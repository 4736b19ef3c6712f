// Missing from the shipped part: written for the build from its callers. A destination that
// names a page of this document and how to show it; Left and Top are in the page's visual
// coordinates (origin top left) and written in standard ones.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Destinations
{
    public class PdfPageDirectDestination : PdfDestination
    {
        /// <summary>
        /// The array this destination was read from. DestinationArray returns it unchanged for as
        /// long as Page is unset.
        /// </summary>
        private readonly PdfCosArray loaded;

        public PdfPageDirectDestination()
        {
        }

        /// <summary>
        /// An array with fewer than two entries keeps the defaults: XYZ mode with every coordinate
        /// NaN. A missing or unknown mode name also falls back to XYZ.
        /// </summary>
        internal PdfPageDirectDestination(PdfCosArray destination)
        {
            loaded = destination;
            if (destination == null || destination.Length < 2)
                return;
            string mode = (destination[1] as PdfCosName)?.Value ?? "/XYZ";
            ZoomMode = mode switch
            {
                "/Fit" => PdfDestinationZoomMode.Fit,
                "/FitH" => PdfDestinationZoomMode.FitH,
                "/FitV" => PdfDestinationZoomMode.FitV,
                "/FitR" => PdfDestinationZoomMode.FitR,
                "/FitB" => PdfDestinationZoomMode.FitB,
                "/FitBH" => PdfDestinationZoomMode.FitBH,
                "/FitBV" => PdfDestinationZoomMode.FitBV,
                _ => PdfDestinationZoomMode.XYZ,
            };
            // Returns NaN for a missing index or a non-number entry such as null, so parameters
            // that are absent stay unspecified.
            double N(int i) => i < destination.Length && destination[i] is PdfCosNumber n ? n.Value : double.NaN;
            // The values are stored exactly as they appear in the array. For example, [p /FitR 10
            // 20 300 400] sets Left 10, Bottom 20, Right 300 and Top 400. Modes not listed, such
            // as Fit and FitB, read no numbers.
            switch (ZoomMode)
            {
                case PdfDestinationZoomMode.XYZ: Left = N(2); Top = N(3); Zoom = N(4); break;
                case PdfDestinationZoomMode.FitH:
                case PdfDestinationZoomMode.FitBH: Top = N(2); break;
                case PdfDestinationZoomMode.FitV:
                case PdfDestinationZoomMode.FitBV: Left = N(2); break;
                case PdfDestinationZoomMode.FitR: Left = N(2); Bottom = N(3); Right = N(4); Top = N(5); break;
            }
        }

        public override PdfDestinationType Type => PdfDestinationType.PageDestination;

        public PdfPage Page { get; set; }

        public PdfDestinationZoomMode ZoomMode { get; set; } = PdfDestinationZoomMode.XYZ;

        /// <summary>
        /// NaN marks a value as unspecified. DestinationArray writes such values as null objects.
        /// </summary>
        public double Left { get; set; } = double.NaN;
        public double Top { get; set; } = double.NaN;
        public double Right { get; set; } = double.NaN;
        public double Bottom { get; set; } = double.NaN;
        public double Zoom { get; set; } = double.NaN;

        internal override PdfCosArray DestinationArray
        {
            get
            {
                // The loaded array is reused only while no Page has been assigned. Setting Page
                // makes the array be rebuilt from the properties.
                if (Page == null && loaded != null)
                    return loaded;
                var array = new PdfCosArray();
                array.Add((PdfCosObject)Page?.ContentStreamContainer ?? PdfCosNull.Instance);
                PdfCosObject Num(double v) => double.IsNaN(v) ? PdfCosNull.Instance : new PdfCosNumber(v);
                // Top is flipped from top-left to bottom-left coordinates using the page height.
                // For example, with Height 792 and Top 100 the value written is 692. NaN stays
                // NaN, and without a Page the value is written unchanged.
                double top = !double.IsNaN(Top) && Page != null ? Page.Height - Top : Top;
                switch (ZoomMode)
                {
                    case PdfDestinationZoomMode.Fit: array.Add(PdfNames.Fit); break;
                    case PdfDestinationZoomMode.FitB: array.Add(PdfNames.FitB); break;
                    case PdfDestinationZoomMode.FitH: array.Add(PdfNames.FitH); array.Add(Num(top)); break;
                    case PdfDestinationZoomMode.FitBH: array.Add(PdfNames.FitBH); array.Add(Num(top)); break;
                    case PdfDestinationZoomMode.FitV: array.Add(PdfNames.FitV); array.Add(Num(Left)); break;
                    case PdfDestinationZoomMode.FitBV: array.Add(PdfNames.FitBV); array.Add(Num(Left)); break;
                    // FitR writes left, bottom, right, top in that order, with Bottom flipped by
                    // the page height in the same way as Top.
                    case PdfDestinationZoomMode.FitR:
                        array.Add(PdfNames.FitR); array.Add(Num(Left));
                        array.Add(Num(!double.IsNaN(Bottom) && Page != null ? Page.Height - Bottom : Bottom));
                        array.Add(Num(Right)); array.Add(Num(top));
                        break;
                    // The default branch covers XYZ. A Zoom of 0 is written as null, the same as
                    // an unspecified zoom. For example, Left 50 and Top 100 on a 792-high page
                    // give [page /XYZ 50 692 null].
                    default: array.Add(PdfNames.XYZ); array.Add(Num(Left)); array.Add(Num(top)); array.Add(Num(Zoom == 0 ? double.NaN : Zoom)); break;
                }
                return array;
            }
        }
    }
}
