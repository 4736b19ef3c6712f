/*
 * Processor settings choosing which content is processed; subject, attachments and generated
 * content all start true.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class PdfCompatibilityProcessingStage : StageProcessor
    {   
        public bool ProcessSubject { get; set; } = true;
        public bool ProcessAttachments { get; set; } = true;
        public bool ProcessGenerated { get; set; } = true;
    }
}
