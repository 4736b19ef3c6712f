/*
 * Holds one barcode match: its decoded text, the rectangle it covers and an integer confidence.
 */
using System.Drawing;

namespace PriraTor.Core.Recognition;

internal sealed class BarcodeRegoPointMatch
{
    public required string Text { get; init; }
    public required Rectangle Area { get; init; }
    public required int Confidence { get; init; }
}
