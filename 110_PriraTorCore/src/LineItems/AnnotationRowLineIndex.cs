/*
 * Wraps an int row line index in its own struct type. Previous and Next return new values one
 * lower or higher with no range check, so 0 can step to -1.
 */
namespace PriraTor.Core.LineItems
{
    public struct AnnotationRowLineIndex // Boundry type!!!
    {
        public AnnotationRowLineIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public AnnotationRowLineIndex Previous() => new AnnotationRowLineIndex(Value - 1);
        public AnnotationRowLineIndex Next() => new AnnotationRowLineIndex(Value + 1);
    }
}
