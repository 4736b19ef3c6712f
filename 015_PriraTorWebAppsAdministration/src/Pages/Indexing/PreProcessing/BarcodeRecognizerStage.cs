/*
 * Holds the settings of one pre-processing stage: a page selection, a BarcodeType and a
 * TargetMetadataId, with Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class BarcodeRecognizerStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.BarcodeRecognizerStage";

    public BarcodeRecognizerStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Computed from the constant, so it has no setter and every instance returns the same text.
    /// </summary>
    public string Worker => WorkerName;

    public string ShortName { get; set; }


    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
    public PageRangeOptions SelectedPageRange { get; set; }

    public string[] SelectedPages { get; set; }

    /// <summary>
    /// A free string that nothing here restricts.
    /// </summary>
    public string BarcodeType { get; set; }
    public string TargetMetadataId { get; set; }
}
