/*
 * Internal stage settings choosing which parts to process: subject, attachments and generated
 * items, all on by default.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class PdfComplianceProcessor : StageProcessor
{
    public const string ProcessorId = "pdfCompliance";
    public override string Id => ProcessorId;
        
    public bool ProcessSubject { get; set; } = true;
    public bool ProcessAttachments { get; set; } = true;
    public bool ProcessGenerated { get; set; } = true;
}
