// Missing from the shipped part: written for the build from its callers (the project toolkit).
namespace Mivoza.Pdf
{
    /// <summary>Resource clean-up over a document.</summary>
    public class PdfResourceOptimizer
    {
        private readonly PdfFixedDocument document;

        public PdfResourceOptimizer(PdfFixedDocument document) { this.document = document; }

        /// <summary>
        /// Merges duplicate embedded fonts: pages and forms that hold an equivalent copy of a font
        /// point at the first one (Mivoza.Pdf.NETStandard.DeploymentContext), so the copies are
        /// no longer written.
        /// </summary>
        public void MergeFonts() => Mivoza.Pdf.NETStandard.DeploymentContext.AllocatePath(document);
    }
}
