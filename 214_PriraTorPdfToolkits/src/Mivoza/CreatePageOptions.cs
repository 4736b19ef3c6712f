/*
 * Describes a new page: required size with its units, and an optional background fill colour.
 */
using System.Drawing;

namespace PriraTor.Pdf.Toolkits.Mivoza;

public class CreatePageOptions
{
    public required PdfSize Size { get; init; }
    public required PdfUnits Units { get; init; }
    public Color? BackgroundColour { get; init; }
}
