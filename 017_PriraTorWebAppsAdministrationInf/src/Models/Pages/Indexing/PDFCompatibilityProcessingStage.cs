/*
 * Pre-processing flags selecting subject, attachments and generated content, each on by default,
 * matching the OCR stage.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class PdfCompatibilityProcessingStage : StageProcessor
    {
        public bool ProcessSubject { get; set; } = true;

        public bool ProcessAttachments { get; set; } = true;

        public bool ProcessGenerated { get; set; } = true;
    }
}
