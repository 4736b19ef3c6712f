/*
 * Stage settings for classification; its two nullable decimal thresholds stay null when unset, and
 * the result can go to an output metadata field or route by prediction.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class ClassificationProcessor : StageProcessor
{
    public const string ProcessorId = "classification";

    public override string Id => ProcessorId;

    public ClassificationActionModel Action { get; set; }
    public string ClassificationPageId { get; set; }
    public string Classification { get; set; }
    public decimal? MinimumConfidenceLevel { get; set; }
    public decimal? ConfidenceDifferenceLevel { get; set; }
    public string OutputMetadataId { get; set; }
    public bool RouteToPredictionResult { get; set; }
}
