/*
 * Internal stage settings for PDF document properties: title, author, subject and keywords, each a
 * plain string that may be left unset.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

internal class ModifyPdfDocumentProcessor : StageProcessor
{
    public const string ProcessorId = "modifyPdfDocument";
    public override string Id => ProcessorId;

    public string DocumentTitle { get; set; }
    public string DocumentAuthor { get; set; }
    public string DocumentSubject { get; set; }
    public string DocumentKeywords { get; set; }
}
