/*
 * Processor settings for PDF document title, author, subject and keywords, each a string that is
 * null unless set.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class ModifyPdfDocumentPreProcessorStage : StageProcessor
{
    public string DocumentTitle { get; set; }
    public string DocumentAuthor { get; set; }
    public string DocumentSubject { get; set; }
    public string DocumentKeywords { get; set; }
}
