/*
 * Wraps an int data grid column index in its own struct type. Previous and Next return new values
 * one lower or higher with no range check.
 */
namespace PriraTor.Core.LineItems
{
    public struct DataGridColumnIndex // Boundry type!!!
    {
        public DataGridColumnIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public DataGridColumnIndex Previous() => new DataGridColumnIndex(Value - 1);
        public DataGridColumnIndex Next() => new DataGridColumnIndex(Value + 1);
    }
}
