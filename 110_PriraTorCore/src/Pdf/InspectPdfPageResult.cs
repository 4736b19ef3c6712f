/*
 * Per-page inspection flags; a page needs OCR only when it has images but no text.
 */
namespace PriraTor.Core.Pdf
{
    public class InspectPdfPageResult
    {
        public bool HasText { get; set; }

        public bool HasImage { get; set; }

        public bool RequiresOcr()
        {
            return !HasText && HasImage;
        }
    }
}
