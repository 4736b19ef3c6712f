/*
 * Holds a line as an ordered, read-only list of segments.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text;

public class PdfLine
{
    public PdfLine(IReadOnlyList<PdfLineSegment> segments)
    {
        Segments = segments;
    }

    public IReadOnlyList<PdfLineSegment> Segments { get; }
}
