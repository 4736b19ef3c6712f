/*
 * Holds a line's measurements as a read-only list of per-segment measurements.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text;

public class PdfLineMeasurements
{
    public PdfLineMeasurements(IReadOnlyList<PdfLineSegmentMeasurements> segments)
    {
        Segments = segments;
    }

    public IReadOnlyList<PdfLineSegmentMeasurements> Segments { get; }
}
