/*
 * Holds the two predefined sound icon names, Speaker and Microphone, plus an internal exact,
 * case-sensitive test for them.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfSoundAnnotationName
    {
        public const string Speaker = "Speaker";
        public const string Microphone = "Microphone";
        public PdfSoundAnnotationName() : base()
        {
        }
        internal static bool IsPredefined(string name)
        {
            return name == Speaker || name == Microphone;
        }
    }
}
