/*
 * Gathers a page's barcode, forms-recognition and two redaction results in one object.
 */
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition.FormsRecognition;

namespace PriraTor.Core.Documents
{
    public class PageRecognitionResults
    {
        public PageBarcodeResults Barcode { get; set; }
        public RecognitionFormMatch FormsRecognition { get; set; }
        public PageRedactionResult ImportRedactionResult { get; set; }
        public PageRedactionResult OutputRedactionResult { get; set; }

        /// <summary>
        /// MemberwiseClone copies only the four references, so the clone shares the same result
        /// objects with the original, and changing one of them shows through both.
        /// </summary>
        public PageRecognitionResults Clone()
        {
            return MemberwiseClone() as PageRecognitionResults;
        }
    }
}
