/*
 * Options for forms recognition: the form types to try, in order, and whether to also test pages
 * rotated 180 degrees.
 */
namespace PriraTor.Core.Recognition.FormsRecognition
{
    internal class FormsRecognitionOptions
    {
        public FormsRecognitionOptions()
        {
        }

        public required RecognitionFormType[] RecognitionFormTypes { get; init; }
        public required bool TestForRotatedPages { get; init; }

    }
}
