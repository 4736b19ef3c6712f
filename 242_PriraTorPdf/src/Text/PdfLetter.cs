using System.Drawing;

namespace PriraTor.Pdf.Text;

/// <summary>
/// One positioned glyph; BaseLine, Bounds and spacing drive word grouping in PdfWord.
/// </summary>
public sealed class PdfLetter
{
    public required char Value { get; init; }

    public required PdfRectangle Bounds { get; init; }

    public required float CharacterSpacing { get; init; }

    public required PdfFont Font { get; init; }

    /// <summary>
    /// PDF base line (i.e. PDF bottom)
    /// </summary>
    public required double BaseLine { get; init; }
}
