/*
 * Wraps an int data grid row index in its own struct type. Previous and Next return new values one
 * step away.
 */
namespace PriraTor.Core.LineItems
{
    public struct DataGridRowIndex
    {
        public DataGridRowIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public DataGridRowIndex Previous() => new DataGridRowIndex(Value - 1);
        public DataGridRowIndex Next() => new DataGridRowIndex(Value + 1);
    }
}
