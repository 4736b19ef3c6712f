/*
 * Holds an immutable result string, its rectangle and an integer confidence.
 */
using System.Drawing;

namespace PriraTor.Core.Recognition;

internal sealed class ShapeRegoPointMatch
{
    public required string Result { get; init; }
    public required Rectangle Area { get; init; }
    public required int Confidence { get; init; }
}
