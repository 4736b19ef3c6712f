/*
 * Wraps a table row index in its own struct type; Previous and Next return new values shifted by
 * one, with no bounds checks.
 */
namespace PriraTor.Core.LineItems
{
    public struct TableRowIndex
    {
        public int Value;

        public TableRowIndex(
            int value)
        {
            Value = value;
        }

        public TableRowIndex Previous()
        {
            return new TableRowIndex(Value - 1);
        }

        public TableRowIndex Next()
        {
            return new TableRowIndex(Value + 1);
        }
    }
}
