/*
 * Wraps an int column line index in its own struct type. Previous and Next return new values one
 * lower or higher with no range check, so Previous on 0 gives -1.
 */
namespace PriraTor.Core.LineItems
{
    public struct AnnotationColumnLineIndex // Boundry type!!!
    {
        public AnnotationColumnLineIndex(int value)
        {
            Value = value;
        }

        public int Value;

        public AnnotationColumnLineIndex Previous() => new AnnotationColumnLineIndex(Value - 1);
        public AnnotationColumnLineIndex Next() => new AnnotationColumnLineIndex(Value + 1);
    }
}
