/*
 * Wraps a table column index in its own struct type; Previous and Next return new values one lower
 * or one higher, with no bounds checks.
 */
namespace PriraTor.Core.LineItems
{
    public struct TableColumnIndex
    {
        public int Value;

        public TableColumnIndex(
            int value)
        {
            Value = value;
        }

        public TableColumnIndex Previous()
        {
            return new TableColumnIndex(Value - 1);
        }

        public TableColumnIndex Next()
        {
            return new TableColumnIndex(Value + 1);
        }
    }
}
