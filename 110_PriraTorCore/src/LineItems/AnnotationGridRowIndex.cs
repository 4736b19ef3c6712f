/*
 * Wraps an int grid row index in its own struct type. Previous and Next return new values one
 * lower or higher with no range check.
 */
namespace PriraTor.Core.LineItems
{
    public struct AnnotationGridRowIndex
    {
        public AnnotationGridRowIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public AnnotationGridRowIndex Previous() => new AnnotationGridRowIndex(Value - 1);
        public AnnotationGridRowIndex Next() => new AnnotationGridRowIndex(Value + 1);
    }
}
