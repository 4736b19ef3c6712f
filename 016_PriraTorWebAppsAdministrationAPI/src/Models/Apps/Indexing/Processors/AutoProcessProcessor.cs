/*
 * Stage settings naming an optional action plus a nullable confidence threshold, so an unset
 * threshold stays distinct from zero.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class AutoProcessProcessor : StageProcessor
{
    public const string ProcessorId = "autoProcess";

    public override string Id => ProcessorId;

    public Guid? ActionId { get; set; }
    public bool FailOnValidationIssue { get; set; }
    public decimal? MinimumConfidenceLevel { get; set; }
}
