/*
 * Holds the settings of one pre-processing stage that carries four document property strings
 * (title, author, subject and keywords), with Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class ModifyPdfDocumentStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.ModifyPdfDocument";

    public ModifyPdfDocumentStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }


    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
    /// <summary>
    /// These four strings start null, and nothing here checks or trims them.
    /// </summary>
    public string DocumentTitle { get; set; }

    public string DocumentAuthor { get; set; }

    public string DocumentSubject { get; set; }

    public string DocumentKeywords { get; set; }
}
