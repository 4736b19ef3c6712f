/*
 * Wraps an OCR grid column index in its own struct type; Previous and Next return new values one
 * lower or one higher, with no bounds checks.
 */
namespace PriraTor.Core.LineItems
{
    public struct OcrColumnIndex
    {
        public int Value;

        public OcrColumnIndex(
            int value)
        {
            Value = value;
        }

        public OcrColumnIndex Previous()
        {
            return new OcrColumnIndex(Value - 1);
        }

        public OcrColumnIndex Next()
        {
            return new OcrColumnIndex(Value + 1);
        }
    }
}
