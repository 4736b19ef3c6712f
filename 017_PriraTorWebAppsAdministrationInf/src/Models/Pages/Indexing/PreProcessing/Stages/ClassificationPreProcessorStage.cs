/*
 * Processor settings for classification: an action, page id, classification, and optional
 * minimum-confidence and confidence-difference levels. It also holds an output metadata id and
 * whether to route to the prediction result.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class ClassificationPreProcessorStage : StageProcessor
{
    public ClassificationAction Action { get; set; }
    public string ClassificationPageId { get; set; }
    public string Classification { get; set; }
    public decimal? MinimumConfidenceLevel { get; set; }
    public decimal? ConfidenceDifferenceLevel { get; set; }
    public string OutputMetadataId { get; set; }
    public bool RouteToPredictionResult { get; set; }
}
