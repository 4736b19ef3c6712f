/*
 * Pairs a column index with a confidence. isSet becomes true only through the two-argument
 * constructor, so default(ColumnResult) reads as unset.
 */
namespace PriraTor.Core.LineItems
{
    public struct ColumnResult
    {
        public bool isSet;
        public int ColumnIndex;
        public decimal Confidence;

        public ColumnResult(int column_index, decimal confidence)
        {
            ColumnIndex = column_index;
            Confidence = confidence;
            isSet = true;
        }
    }
}
