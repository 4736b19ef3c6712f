namespace PriraTor.Pdf;

/// <summary>Identifies the various units available within the PDF document.</summary>
public enum PdfUnits
{
    /// <summary>Measures in inches (72 points per inch).</summary>
    Inches,
    /// <summary>Measures in points (1 point = 1/72 of an inch).</summary>
    Points
,
        Inch = Inches,
        Point = Points,
}
