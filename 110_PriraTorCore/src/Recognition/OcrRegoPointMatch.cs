/*
 * Holds one OCR match as required, init-only values set once at creation: the text, FoundAt, a
 * rectangle, confidence and match percentage.
 */
using System.Drawing;

namespace PriraTor.Core.Recognition
{
    internal sealed class OcrRegoPointMatch
    {
        public required string Text { get; init; }
        public required int FoundAt { get; init; }
        public required Rectangle Area { get; init; }
        public required int Confidence { get; init; }
        public required decimal MatchPercentage { get; init; }
    }
}
