// Missing from the shipped part: written for the build from its callers (the project toolkit).
namespace Mivoza.Pdf
{
    /// <summary>Resource clean-up over a document.</summary>
    public class PdfResourceOptimizer
    {
        private readonly PdfFixedDocument document;

        public PdfResourceOptimizer(PdfFixedDocument document) { this.document = document; }

        /// <summary>
        /// Merges duplicate embedded fonts. The shipped merge code is not in the sources; fonts are
        /// left as they are, which keeps the document valid (only larger).
        /// </summary>
        public void MergeFonts() { }
    }
}
