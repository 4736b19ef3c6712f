/*
 * Settings for a classification preprocessing stage: an action, a page id, a classification, two
 * optional confidence thresholds and an output metadata id. Id is fixed at construction, and
 * Worker returns the WorkerName constant.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class ClassificationStage : IPreProcessorStage
{
    public ClassificationStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.ClassificationStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public ClassificationAction Action { get; set; }
    public string? ClassificationPageId { get; set; }
    public string? Classification { get; set; }
    /// <summary>
    /// Both levels are nullable decimals, so null leaves that threshold unset.
    /// </summary>
    public decimal? MinimumConfidenceLevel { get; set; }
    public decimal? ConfidenceDifferenceLevel { get; set; }
    public string? OutputMetadataId { get; set; }
    public bool RouteToPredictionResult { get; set; }
    public bool SkipOnFailure { get; set; }
}
