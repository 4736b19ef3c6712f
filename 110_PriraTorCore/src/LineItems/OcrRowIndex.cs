/*
 * Wraps an OCR grid row index in an internal struct; Previous and Next return new values shifted
 * by one, with no bounds checks.
 */
namespace PriraTor.Core.LineItems
{
    internal struct OcrRowIndex
    {
        public int Value;

        public OcrRowIndex(
            int value)
        {
            Value = value;
        }

        public OcrRowIndex Previous()
        {
            return new OcrRowIndex(Value - 1);
        }

        public OcrRowIndex Next()
        {
            return new OcrRowIndex(Value + 1);
        }
    }
}
