namespace PriraTor.Pdf.Toolkits.Mivoza.Text;

/// <summary>
/// A segment of a line that has consistent PDF attributes.
/// </summary>
public class PdfLineSegment
{
    /// <summary>
    /// The words share the segment's PDF attributes; the list is kept as given, without copying.
    /// </summary>
    public PdfLineSegment(IReadOnlyList<PdfWord> words)
    {
        Words = words;
    }

    public IReadOnlyList<PdfWord> Words { get; }
}
