/*
 * Holds the settings of one pre-processing stage that names an external connection, a ModelId, a
 * page selection and text-layer options, with Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class AzureFormsRecognizerStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.AzureFormsRecognizer";
    public bool Enabled { get; set; }


    public AzureFormsRecognizerStage(Guid id)
    {
        // This is the only place Id is assigned, because its setter is private.
        Id = id;
    }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    public string ShortName { get; set; }


    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
    public Guid ExternalConnectionId { get; set; }

    public string ModelId { get; set; }

    public PageRangeOptions SelectedPageRange { get; set; }

    /// <summary>
    /// Starts null, and nothing here ties it to SelectedPageRange.
    /// </summary>
    public string[] SelectedPages { get; set; }

    public bool KeyValuePairsFeatureEnabled { get; set; }

    public string TextLayerMode { get; set; }

    public bool TextLayerDebugEnabled { get; set; }
}
