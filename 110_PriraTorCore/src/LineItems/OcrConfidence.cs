/*
 * Classifies an OCR confidence as poor when it is 10 or below, inclusive.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Core.LineItems
{
    static class OcrConfidence
    {
        static readonly decimal POOR_CONFIDENCE = 10.00m;

        public static bool IsPoor(decimal confidence)
        {
            return confidence <= POOR_CONFIDENCE;
        }
    }
}
