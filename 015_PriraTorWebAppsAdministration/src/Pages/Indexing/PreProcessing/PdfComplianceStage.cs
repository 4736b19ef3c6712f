/*
 * Holds the settings of one pre-processing stage as four switches plus the stage members that the
 * other stages share.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class PdfComplianceStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.PdfCompliance";

    /// <summary>
    /// The three Process switches start true, and RemoveUnsupportedObjects starts false.
    /// </summary>
    public bool ProcessSubject { get; set; } = true;
    public bool ProcessAttachments { get; set; } = true;
    public bool ProcessGenerated { get; set; } = true;

    public bool RemoveUnsupportedObjects { get; set; } = false;

    public PdfComplianceStage(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Get-only, so unlike the other stages even this class cannot change it after the constructor.
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Its type allows null, but it is set once from WorkerName and nothing here can change it.
    /// </summary>
    public string? Worker { get; } = WorkerName;

    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
