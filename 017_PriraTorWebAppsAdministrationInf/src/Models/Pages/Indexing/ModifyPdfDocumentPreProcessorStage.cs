/*
 * Pre-processing settings with four PDF document information strings: title, author, subject and
 * keywords, all null until set.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class ModifyPdfDocumentPreProcessorStage : StageProcessor
    {
        public string DocumentTitle { get; set; }

        public string DocumentAuthor { get; set; }

        public string DocumentSubject { get; set; }

        public string DocumentKeywords { get; set; }
    }
}
