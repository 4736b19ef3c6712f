namespace PriraTor.Pdf.Toolkits.Mivoza.Text;

/// <summary>
/// Measurements of a segment of a line that has consistent PDF attributes.
/// </summary>
public class PdfLineSegmentMeasurements
{
    /// <summary>
    /// Holds one measurement per word of the segment, in the order the words were given; the list
    /// is stored as passed, without copying.
    /// </summary>
    public PdfLineSegmentMeasurements(IReadOnlyList<PdfWordMeasurements> word_measurements)
    {
        WordMeasurements = word_measurements;
    }

    public IReadOnlyList<PdfWordMeasurements> WordMeasurements { get; }
}
