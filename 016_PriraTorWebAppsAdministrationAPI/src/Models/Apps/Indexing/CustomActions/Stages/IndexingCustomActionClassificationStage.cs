/*
 * Settings for the "classification" stage.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionClassificationStage : IndexingCustomActionStage
{
    /// <summary>
    /// Action is a non-nullable enum, so an absent value deserializes to the enum's default; the
    /// two decimal thresholds are nullable, so null can be told apart from zero.
    /// </summary>
    public ClassificationActionModel Action { get; set; }
    public string? ClassificationPageId { get; set; }

    public string? Classification { get; set; }

    public decimal? MinimumConfidenceLevel { get; set; }

    public decimal? ConfidenceDifferenceLevel { get; set; }
}
