/*
 * Wraps an int grid column index in its own struct type. Previous and Next return new values one
 * lower or higher with no range check, so 0 can step to -1.
 */
namespace PriraTor.Core.LineItems
{
    public struct AnnotationGridColumnIndex // Boundry type!!!
    {
        public AnnotationGridColumnIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public AnnotationGridColumnIndex Previous() => new AnnotationGridColumnIndex(Value - 1);
        public AnnotationGridColumnIndex Next() => new AnnotationGridColumnIndex(Value + 1);
    }
}
